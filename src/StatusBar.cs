/*
 * Shows hearts, money and a countdown to the next heart. Counts refresh on storage events, and the
 * timer text changes only when its whole-second value changes. The timer text is visible only
 * while the heart timer component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusBar : MonoBehaviour {
    public Text heartsNumber;
    public Text moneyNumber;
    public Text timeText;

    private int prevSecondsRemain = 0;

    private void Awake()
    {
        heartsNumber.text = GameManager.PersistentStorage.HeartsNumber.ToString();
        moneyNumber.text = GameManager.PersistentStorage.Money.ToString();

        GameManager.PersistentStorage.events += OnPSEvent;

        SetSeconds(prevSecondsRemain);
    }

    private void OnDestroy()
    {
        GameManager.PersistentStorage.events -= OnPSEvent;
    }

    private void Update()
    {
        // Rounds up so the display keeps showing a second until that fraction runs out; for
        // example, 9.2 seconds remaining shows 00:10.
        int secondsRemain = Mathf.CeilToInt(GameManager.HeartTimer.TimeRemain);
        if (secondsRemain != prevSecondsRemain)
        {
            prevSecondsRemain = secondsRemain;
            SetSeconds(secondsRemain);
        }

        timeText.enabled = GameManager.HeartTimer.enabled;
    }

    private void SetSeconds(int seconds)
    {
        // Splits the total into minutes and seconds; for example, 125 becomes 02:05.
        int minutes = seconds / 60;
        seconds = seconds % 60;
        timeText.text = string.Format("{0:00}:{1:00}", minutes, seconds);
    }

    private void OnPSEvent(PSEType eventType)
    {
        if (eventType == PSEType.Heart)
        {
            heartsNumber.text = GameManager.PersistentStorage.HeartsNumber.ToString();
        }
        else if (eventType == PSEType.Money)
        {
            moneyNumber.text = GameManager.PersistentStorage.Money.ToString();
        }
    }

    public void OnHeartPlusClicked()
    {
        GameManager.PersistentStorage.HeartsNumber += 1;
    }

    public void OnMoneyPlusClicked()
    {
        GameManager.PersistentStorage.Money += 1000;
    }
}
