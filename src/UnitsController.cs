/*
 * Singleton that tracks live enemies: it collects every Enemy in the scene at Start, adds spawned
 * ones and removes those that die, paying the Booty ability's money value for each kill. Kills are
 * counted as the total ever registered minus those still alive.
 */
using System.Collections.Generic;
using UnityEngine;


public class UnitsController : Singleton<UnitsController> {

    public CharacterAbilityData bootyCharacterData;

    private int zombiesOnLevel;
    private int bootyLevel;

    public LinkedList<Enemy> enemies {
        get; private set;
    }

    public Player player {
        get; private set;
    }

	protected override void Awake () {

        base.Awake();
        bootyLevel = GameManager.PersistentStorage.GetAbilityLevel(AbilityType.Booty);
	}

    void Start()
    {
        enemies = new LinkedList<Enemy>(FindObjectsOfType<Enemy>());
        // The player is found by its instantiated name, so it must already exist when Start runs.
        player = GameObject.Find("Player(Clone)").GetComponent<Player>();

        zombiesOnLevel = enemies.Count;
    }

    public void EnemyDied(Enemy enemy)
    {

        enemies.Remove(enemy);

        int valueToAddMoney = Mathf.RoundToInt(bootyCharacterData.value[bootyLevel]);
        if(valueToAddMoney > 0)
        {
            Singleton<LevelController>.Instance.AddMoney(valueToAddMoney);
        }
    }

    public int EnemiesKilled() {
        return zombiesOnLevel - enemies.Count;
    }

    public void ZombieSpawned(Enemy zombie){
        enemies.AddLast(zombie);
        zombiesOnLevel++;
    }
}
