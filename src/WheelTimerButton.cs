/*
 * Gates the wheel button behind a cooldown of secondsLifetime seconds from the stored last use.
 * Once the cooldown has elapsed the button is enabled with its pin shown; before that, the timer
 * is shown and Update counts down in real time. OnJustRun records a new use and restarts the
 * countdown, and the component is enabled only while counting.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class WheelTimerButton : MonoBehaviour {

    public int secondsLifetime = 120;
    public GameObject availabilityPin;
    public GameObject timerObject;

    Button button;
    Text timerText;
    float timeRemain;

    int lastMinutes;

    void Awake () {

        button = GetComponent<Button>();
        timerText = timerObject.GetComponentInChildren<Text>();

        float seconds = (float)DateTime.Now.Subtract(GameManager.PersistentStorage.WheelLastUseTime).TotalSeconds;

        if (seconds >= secondsLifetime)
        {
            Activate(true);
        }
        else
        {
            timeRemain = secondsLifetime - seconds;
            Activate(false);
        }
	}

    public void OnJustRun()
    {
        GameManager.PersistentStorage.WheelLastUseTime = DateTime.Now;
        timeRemain = secondsLifetime;
        Activate(false);
    }

    void Activate(bool activate)
    {
        button.interactable = activate;

        availabilityPin.SetActive(activate);
        timerObject.SetActive(!activate);

        enabled = !activate;
    }

    void Update () {

        timeRemain -= Time.unscaledDeltaTime;

        // Remaining time is rounded up to whole minutes, so 61 s shows as 2; the button
        // reactivates once the count reaches 0 or below.
        int minutes = Mathf.CeilToInt(timeRemain / 60f);

        if(minutes != lastMinutes)
        {

            if (minutes <= 0)
            {
                Activate(true);
            }
            else
            {
                lastMinutes = minutes;
                UpdateTimerText(minutes);
            }       
        }
	}

    void UpdateTimerText(int minutes)
    {
        timerText.text = string.Format("{0:00}:{1:00}", 0, minutes);
    }
}
