using UnityEngine;

/// <summary>
/// Pulses a sprite's alpha while its owner is inside an ability's reach.
/// </summary>
public class Twinkler : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public float frequency = 8f;

    private Color baseColor;
    private float phase;

    void Awake()
    {
        baseColor = spriteRenderer.color;
        enabled = false;
    }

    public void Twinkle(bool on)
    {
        enabled = on;
        phase = 0f;
        spriteRenderer.color = baseColor;
    }

    void Update()
    {
        phase += Time.unscaledDeltaTime;
        Color color = baseColor;
        color.a = 0.5f + 0.5f * Mathf.Cos(frequency * phase);
        spriteRenderer.color = color;
    }
}
