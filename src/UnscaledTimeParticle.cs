/*
 * Advances the particle system by real elapsed time each frame, so it animates regardless of the
 * time scale; lastTime restarts on enable, so time spent disabled is not simulated.
 */
using UnityEngine;

public class UnscaledTimeParticle : MonoBehaviour
{
    private ParticleSystem particle;
    private float lastTime;

    void Awake()
    {
        particle = GetComponent<ParticleSystem>();
    }

    void OnEnable()
    {
        lastTime = Time.unscaledTime;
    }

    public void Run()
    {
        enabled = true;
    }

    void Update()
    {
        var deltaTime = Time.unscaledTime - lastTime;
        particle.Simulate(deltaTime, true, false);
        lastTime = Time.unscaledTime;
    }
}
