using UnityEngine;

/// <summary>
/// A zombie: walks a line in its direction each time a turn ends and turns back where the line
/// ends.
/// </summary>
public class Enemy : Moving
{
    public Direction direction;
    public int health = 1;

    private bool dead;

    public Twinkler Twinkler { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        Twinkler = GetComponent<Twinkler>();
    }

    void Start()
    {
        Singleton<LevelController>.Instance.LevelEvent += OnLevelEvent;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (Singleton<LevelController>.Instance != null)
        {
            Singleton<LevelController>.Instance.LevelEvent -= OnLevelEvent;
        }
    }

    private void OnLevelEvent(LevelEventType eventType, object data)
    {
        if (eventType == LevelEventType.OnTurnEnded)
        {
            StartMove();
        }
    }

    public void StartMove()
    {
        if (moveDirection != Direction.NONE)
        {
            return;
        }
        // Blocked right away, such as by a block pushed against it, it walks the other way.
        if (!MoveToSolid(direction))
        {
            direction = direction.Opposite();
            MoveToSolid(direction);
        }
    }

    protected override void OnEndLine(CellAdress adress)
    {
        base.OnEndLine(adress);
        direction = direction.Opposite();
    }

    public void GetDamage(int damage)
    {
        if (dead)
        {
            return;
        }
        health -= damage;
        if (health > 0)
        {
            return;
        }
        dead = true;
        Singleton<ParticleSpawner>.Instance.RunEnemyBlood((Vector2)transform.position + Utils.halfVector);
        Singleton<UnitsController>.Instance.EnemyDied(this);
        Die();
    }
}
