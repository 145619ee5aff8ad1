/*
 * Sliding on/off switch: each press flips the state, swaps the knob sprite, and restarts a
 * coroutine that moves the knob toward the matching end of a track 90% as wide as the control.
 * While the knob moves, the background is tinted between the off and on colors by its position.
 * Reaching an end snaps the knob there and sets the exact end color.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Trigger : MonoBehaviour {

    public float switchVelocity = 1000f;
    public Color onColor;
    public Color offColor;

    public Sprite onSprite;
    Sprite offSprite;
    Image background, moverImage;

    IEnumerator coroutine;
    Transform mover;

    float width;

    TriggerState state = TriggerState.Off;

    void Awake()
    {
        background = GetComponent<Image>();
        mover = transform.GetChild(1);

        moverImage = mover.GetComponent<Image>();
        offSprite = moverImage.sprite;

        width = (transform as RectTransform).rect.width * 0.9f;
        AlignLeft();
    }

    public void OnPointerDown()
    {

        if (state == TriggerState.Off)
        {
            state = TriggerState.On;

            moverImage.sprite = onSprite;

        }
        else
        {
            state = TriggerState.Off;

            moverImage.sprite = offSprite;
        }

        // Stopping the running move first keeps two coroutines from pushing the knob in opposite
        // directions.
        if (coroutine != null)
            StopCoroutine(coroutine);
            
        coroutine = MoveCoroutine();
        StartCoroutine(coroutine);
    }

    IEnumerator MoveCoroutine()
    {

        while (true)
        {

            if (state == TriggerState.On)
            {

                if(mover.localPosition.x < width * 0.5f)
                {
                    // This uses scaled deltaTime, unlike the fades in the other panels, so the
                    // knob does not move while Time.timeScale is zero.
                    mover.Translate(Time.deltaTime * switchVelocity, 0f, 0f);
                    yield return null;
                }
                else
                {
                    AlignRight();
                    break;
                }

            }
            else
            {

                if(mover.localPosition.x > -width * 0.5f)
                {
                    mover.Translate(-Time.deltaTime * switchVelocity, 0f, 0f);
                    yield return null;
                }
                else
                {
                    AlignLeft();
                    break;
                }
            }

            // Maps the knob's x from the range -width/2 to width/2 onto 0 to 1; for example, x = 0
            // gives 0.5, a color halfway between off and on.
            float colorAlpha = (mover.localPosition.x + width * 0.5f) / width;
            background.color = Color.Lerp(offColor, onColor, colorAlpha);
        }

        coroutine = null;

    }

    void AlignLeft()
    {

        var pos = mover.localPosition;
        pos.x = -width * 0.5f;

        mover.localPosition = pos;

        background.color = offColor;
    }

    void AlignRight()
    {

        var pos = mover.localPosition;
        pos.x = width * 0.5f;

        mover.localPosition = pos;

        background.color = onColor;
    }
}
