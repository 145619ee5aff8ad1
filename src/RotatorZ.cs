/*
 * Spins clockwise at angularSpeed degrees per second, either once through rigidbody angular
 * velocity or each frame by unscaled time, which the time scale does not slow.
 */
using UnityEngine;

public class RotatorZ : MonoBehaviour
{
    public float angularSpeed = 360;
    public bool useRigidBody;

    private Rigidbody2D rb;

    void Awake()
    {
        if (useRigidBody)
        {
            rb = GetComponent<Rigidbody2D>();
            rb.angularVelocity = -angularSpeed;
        }
    }

    void Update()
    {
        if (!useRigidBody)
            transform.Rotate(0, 0, -Time.unscaledDeltaTime * angularSpeed);
    }
}
