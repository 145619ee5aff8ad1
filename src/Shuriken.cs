/*
 * Projectile that flies in the direction it is given and is spent on its first contact that is not
 * an item. Enemies take damage, crates and cracked walls are destroyed and the ability path is
 * redrawn, and any other contact just stops it.
 */
using UnityEngine;

public class Shuriken : MonoBehaviour
{
    public float velocity = 25;
    public int damage = 1;
    bool destroyed;

    void Start()
    {
        // Tests the spawn cell's centre against the layers this object collides with, so anything
        // already there is hit at once.
        var mask = Physics2D.GetLayerCollisionMask(gameObject.layer);
        var position = (Vector2)transform.position;
        var collider = Physics2D.OverlapPoint(position + Utils.halfVector, mask);
        if (collider != null)
            CheckCollision(collider);
    }

    public Direction direction
    {
        set
        {
            GetComponent<Rigidbody2D>().velocity = value.ToVector() * velocity;
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        CheckCollision(collision);
    }

    private void CheckCollision(Collider2D collision)
    {
        if (destroyed || (collision.gameObject.layer == Utils.itemLayer))
            return;

        if (collision.gameObject.layer == Utils.enemyLayer)
            collision.transform.parent.GetComponent<Enemy>().GetDamage(damage);
        else if (collision.gameObject.CompareTag("Crate") || collision.gameObject.CompareTag("WallCracked"))
        {
            Singleton<LevelController>.Instance.DestroyObject(collision.gameObject);
            Singleton<AbilityPath>.Instance.Redraw(false);
        }

        // The flag blocks a second hit before Destroy takes effect at the end of the frame.
        destroyed = true;
        Destroy(gameObject);
    }
}
