/*
 * Lets a rope pull an enemy. StartPull stops the enemy and snaps it onto the rope's row or column.
 * Position then keeps that snapped coordinate fixed while the other coordinate follows the body.
 * StopPull sets the enemy moving again.
 */
using UnityEngine;

public class EnemyPullable : MonoBehaviour, IPullable
{
    private Enemy zombie;
    private Rigidbody2D rb;
    private Vector2 catchPosition;
    private Direction direction;

    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        zombie = GetComponent<Enemy>();
        Position = transform.position;
    }

    public void StopPull()
    {
        zombie.direction = direction;
        zombie.StartMove();
    }

    public void StartPull(Vector2 knotPosition, Direction pullDirection)
    {
        // Once released, the enemy walks away from the holder, the way the rope was thrown.
        direction = pullDirection;
        zombie.Stop();
        catchPosition = rb.position;
        // A horizontal pull snaps y and a vertical pull snaps x. Example: a knot at y 3.7 gives
        // Round(3.2) = 3.
        if ((pullDirection == Direction.RIGHT) || (pullDirection == Direction.LEFT))
            catchPosition.y = Mathf.Round(knotPosition.y - 0.5f);
        else
            catchPosition.x = Mathf.Round(knotPosition.x - 0.5f);
        rb.MovePosition(catchPosition);
    }

    public Vector2 Position
    {
        get
        {
            if ((direction == Direction.RIGHT) || (direction == Direction.LEFT))
                return new Vector2(rb.position.x, catchPosition.y);
            else
                return new Vector2(catchPosition.x, rb.position.y);
        }
        set { rb.MovePosition(value); }
    }

    public bool IsDestroyed()
    {
        // Unity's overloaded == treats a destroyed component as null, so this returns true once
        // the object is destroyed.
        return this == null;
    }
}
