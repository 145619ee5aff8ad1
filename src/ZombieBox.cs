/*
 * When its area triggers, spawns a zombie facing the stored direction, registers it with
 * UnitsController, and destroys itself.
 */
using UnityEngine;

public class ZombieBox : MonoBehaviour, IAreaAgent
{

    public Enemy zombiePrefab;

    [HideInInspector]
    public Direction direction;

    void IAreaAgent.OnTrigger() {
        var zombie = Instantiate(zombiePrefab, transform.position, transform.rotation);
        zombie.direction = direction;

        Singleton<UnitsController>.Instance.ZombieSpawned(zombie);

        Destroy(gameObject);
    }
}
