using System.Collections;
using UnityEngine;

/// <summary>
/// Camera effects: the blur behind panels, shakes, and the move in and out of the level intro.
/// Runs on unscaled time, so effects finish while the game is paused.
/// </summary>
public class CameraEffector : Singleton<CameraEffector>
{
    public GameObject blur;
    public float smallShake = 0.1f;
    public float bombShake = 0.4f;
    public float shakeTime = 0.3f;
    public float introDistance = 2f;
    public float introTime = 1f;

    private Vector3 home;

    protected override void Awake()
    {
        base.Awake();
        home = transform.localPosition;
    }

    public void Blur(bool on)
    {
        blur.SetActive(on);
    }

    public void Shake(ShakeType shakeType)
    {
        StartCoroutine(ShakeCoroutine(shakeType == ShakeType.Bomb ? bombShake : smallShake));
    }

    private IEnumerator ShakeCoroutine(float amplitude)
    {
        for (float t = 0f; t < shakeTime; t += Time.unscaledDeltaTime)
        {
            transform.localPosition = home + new Vector3(Random.Range(-amplitude, amplitude), Random.Range(-amplitude, amplitude), 0f);
            yield return null;
        }
        transform.localPosition = home;
    }

    public void MoveForwardAndBack()
    {
        StartCoroutine(MoveCoroutine());
    }

    private IEnumerator MoveCoroutine()
    {
        for (float t = 0f; t < introTime; t += Time.unscaledDeltaTime)
        {
            transform.localPosition = home + new Vector3(0f, 0f, introDistance * Mathf.Sin(Mathf.PI * t / introTime));
            yield return null;
        }
        transform.localPosition = home;
    }
}
