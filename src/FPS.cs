/*
 * Shows the number of frames counted per second of unscaled time; subtracting one second instead
 * of zeroing carries leftover time into the next count.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour
{
    Text label;
    float timeAccumulator;
    float tickCounter;
    const string preString = "FPS: ";

    void Awake()
    {
        label = GetComponent<Text>();
    }

    void Update()
    {
        timeAccumulator += Time.unscaledDeltaTime;
        tickCounter++;

        if (timeAccumulator >= 1)
        {
            timeAccumulator--;
            label.text = preString + tickCounter;
            tickCounter = 0;
        }
    }
}
