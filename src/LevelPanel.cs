/*
 * Plays a level-number banner: a stripe scales horizontally from 0 to 1, the label appears, a
 * real-time pause follows, and the stripe shrinks back to 0 while the label's width follows it.
 * Unscaled time keeps it running regardless of Time.timeScale.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelPanel : MonoBehaviour
{

    public float growVelocity = 1f;
    public float waitTime = 1f;

    Text label;
    RectTransform stripeTransform, textTransform;

    float Width
    {

        get { return stripeTransform.localScale.x; }

        set
        {

            stripeTransform.localScale = new Vector3(value, 1f, 1f);
        }

    }

    void Awake()
    {
        stripeTransform = transform.GetChild(0) as RectTransform;

        label = GetComponentInChildren<Text>();
        label.enabled = false;

        Width = 0f;
        textTransform = label.transform as RectTransform;

        label.text = "LEVEL " + GameManager.PersistentStorage.LevelIndex;
    }

    public IEnumerator AnimateCoroutine()
    {

        while (Width < 1f)
        {

            // growVelocity is measured in full widths per second; at 1 the grow takes about one
            // second.
            Width = Mathf.Min(1f, Width + Time.unscaledDeltaTime * growVelocity);
            yield return null;
        }

        label.enabled = true;
        yield return new WaitForSecondsRealtime(waitTime);

        while (Width > 0f)
        {

            Width = Mathf.Max(0f, Width - Time.unscaledDeltaTime * growVelocity);
            textTransform.sizeDelta = new Vector2(stripeTransform.rect.width * Width, textTransform.sizeDelta.y);
            yield return null;
        }
    }

}
