/*
 * Shows money values pushed in through SetMoney and the heart count read from persistent storage;
 * hearts are refreshed on each Heart storage event.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoBar : MonoBehaviour
{
    public RectTransform coinFlyPoint;

    private Text moneyText,heartText;

    void Awake()
    {
        GameManager.PersistentStorage.events += OnPSEvent;

        var moneyBar=transform.Find("Money");
        // The money text is taken from the second child of the "Money" child.
        moneyText = moneyBar.GetChild(1).GetComponent<Text>();

        var heartBar = transform.Find("Lives");
        heartText = heartBar.GetComponentInChildren<Text>();
        heartText.text = GameManager.PersistentStorage.HeartsNumber.ToString();
    }

    void OnDestroy()
    {
        // Removing the handler keeps storage events from reaching a destroyed bar.
        GameManager.PersistentStorage.events -= OnPSEvent;
    }

    public void SetMoney(int money)
    {
        moneyText.text = money.ToString();
    }

    void OnPSEvent(PSEType eventType)
    {
        if (eventType != PSEType.Heart)
            return;
        heartText.text = GameManager.PersistentStorage.HeartsNumber.ToString();
    }
}
