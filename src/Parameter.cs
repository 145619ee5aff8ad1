/*
 * One upgradeable ability row: it loads its level from persistent storage, paints filled and empty
 * cells, and shows the next price on a buy button that is enabled only when money covers it. It
 * redraws on each money event and unsubscribes on destroy. Buying raises the level, spends money
 * and notifies the listener, which must be set before a click, as CharacterScreen does in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class Parameter : MonoBehaviour {

    public AbilityType abilityType;
    public Image[] cells;
    public Sprite fullCell;
    public Sprite emptyCell;
    public Button buyButton;
    public CharacterAbilityData abilityData;

    [HideInInspector]
    public IAbilityListener listener;

    public int Level
    {
        get; private set;
    }

	void Awake () {

        var ps = GameManager.PersistentStorage;

        ps.events += OnPSEvent;
        Level = ps.GetAbilityLevel(abilityType);

        UpdateBuyButton();
	}

    void OnPSEvent(PSEType psEvent)
    {

        if (psEvent != PSEType.Money)
            return;

        UpdateBuyButton();
    }

    void OnDestroy()
    {
        GameManager.PersistentStorage.events -= OnPSEvent;
    }

    void UpdateBuyButton()
    {
        for (int i = 0; i < Level; i++)
        {
            cells[i].sprite = fullCell;
        }
        for (int i = Level; i < cells.Length; i++)
        {
            cells[i].sprite = emptyCell;
        }

        // At level 5 or above the button is hidden and no price is read.
        if(Level >= 5)
        {
            buyButton.gameObject.SetActive(false);
            return;
        }

        int money = GameManager.PersistentStorage.Money;
        int price = abilityData.price[Level];

        buyButton.GetComponentInChildren<Text>().text = price.ToString();

        buyButton.interactable = money >= price;
    }

    public void OnBuyClick()
    {

        int price = abilityData.price[Level];

        Level++;
        GameManager.PersistentStorage.Money -= price;

        listener.OnParameterChanged(this);
    }

    public void OnInfoClick()
    {
        InfoWindow.Instance.Show(abilityType);
    }

    public float Value
    {
        get
        {
            // Reads the value for the current level, so after a purchase it already reflects the
            // new level.
            return abilityData.value[Level];
        }
    }

}
