/*
 * Fades a child CanvasGroup's alpha toward 1 or 0 over fadeTime real seconds, activating the child
 * first and deactivating it once fully hidden. Only one coroutine runs at a time: while a fade is
 * in progress, Show only changes the direction, so a reversal continues from the current alpha.
 */
using System.Collections;
using UnityEngine;

public class SmoothShow : MonoBehaviour {

    public float fadeTime = 0.2f;
    public GameObject child;

    private float alpha;
    private Grow direction;
    private CanvasGroup canvasGroup;
    private IEnumerator coroutine;

    void Awake()
    {
        canvasGroup = child.GetComponent<CanvasGroup>();
    }

    public void Show(bool show = true)
    {

        direction = show ? Grow.Up : Grow.Down;

        if (coroutine == null)
        {

            child.SetActive(true);
            coroutine = ShowCoroutine();
            StartCoroutine(coroutine);
        }
    }

    IEnumerator ShowCoroutine()
    {

        while (true)
        {

            if (direction == Grow.Up)
            {

                // Clamping lands alpha exactly on 1, and on 0 in the branch below, so the equality
                // checks end the loop.
                alpha = Mathf.Min(1f, alpha + Time.unscaledDeltaTime / fadeTime);
                canvasGroup.alpha = alpha;

                if (alpha == 1f)
                    break;
                else
                    yield return null;

            }
            else
            {

                alpha = Mathf.Max(0f, alpha - Time.unscaledDeltaTime / fadeTime);
                canvasGroup.alpha = alpha;

                if (alpha == 0f)
                {
                    child.SetActive(false);
                    break;
                }
                else
                    yield return null;
            }

           
        }

        coroutine = null;

    }
}
