/*
 * Hosts the prize wheel UI: it shows the panel, enables the emulator, copies the emulator's wheel
 * and clicker angles onto the UI each frame while visible, and locks the buttons during a spin.
 * When the spin ends it maps the wheel angle to one of eight 45-degree sectors and adds that prize
 * to persistent storage. It then swaps to a reward popup, and dismissing the popup restarts the
 * wheel button's cooldown.
 */
using UnityEngine;
using UnityEngine.UI;

public class WheelPanel : MonoBehaviour {

    public WheelTimerButton wheelButton;

    public RectTransform wheelTransform, clickerTransform;

    public WheelEmulator emulator;

    public Button closeButton;
    public Button spinButton;

    public Image rewardImage;
    public Text rewardText;
    public Sprite[] rewardSprites;

    SmoothShow smoothShow;
    SmoothShow rewardSmoothShow;

    bool visible;

    void Awake()
    {

        // Order matters: the first SmoothShow fades the wheel panel and the second fades the
        // reward popup.
        var showControllers = GetComponents<SmoothShow>();

        smoothShow = showControllers[0];
        rewardSmoothShow = showControllers[1];
    }

	void Update () {

        if (!visible)
            return;

        wheelTransform.rotation = Quaternion.Euler(0f, 0f, emulator.WheelAngle);
        clickerTransform.rotation = Quaternion.Euler(0f, 0f, emulator.ClickerAngle);
    }

    public void Show()
    {
        closeButton.enabled = true;
        spinButton.interactable = true;

        emulator.gameObject.SetActive(true);
        smoothShow.Show(true);
        visible = true;
    }

    public void OnSpinClick()
    {
        spinButton.interactable = false;
        closeButton.enabled = false;

        emulator.Run(SpinEnded);
    }

    void SpinEnded()
    {
        var wheelAngle = emulator.WheelAngle;
        var offset = 22.5f;

        // Subtracting the 22.5 degree starting offset and dividing by 45 gives the sector; for
        // example, 112.5 gives (112.5 - 22.5) / 45 = 2, the 300 money prize.
        int index = Mathf.RoundToInt((wheelAngle - offset) / 45f);

        var ps = GameManager.PersistentStorage;

        int rewardNum = 0;

        switch (index)
        {

            case 0: rewardNum = 100;
                    ps.Money += rewardNum;
                    break;

            case 1: rewardNum = 3;
                    ps.HeartsNumber += rewardNum;
                    break;

            case 2: rewardNum = 300;
                    ps.Money += rewardNum;
                    break;

            case 3: rewardNum = 5;
                    ps.storageItemsAmounts[(int)ItemType.Shuriken] += rewardNum;
                    break;

            case 4: rewardNum = 3;
                    ps.storageItemsAmounts[(int)ItemType.Bomb] += rewardNum;
                    break;

            case 5: rewardNum = 500;
                    ps.Money += rewardNum;
                    break;

            case 6: rewardNum = 2;
                    ps.storageItemsAmounts[(int)ItemType.Rope] += rewardNum;
                    break;

            case 7: rewardNum = 1;
                    ps.storageItemsAmounts[(int)ItemType.Katana] += rewardNum;
                    break;
        }

        // rewardSprites must be ordered like the cases above, one sprite per sector.
        rewardImage.sprite = rewardSprites[index];
        rewardText.text = rewardNum.ToString();

        smoothShow.Show(false);
        rewardSmoothShow.Show(true);
    }

    public void OnCloseClick()
    {

        emulator.gameObject.SetActive(false);
        visible = false;

        smoothShow.Show(false);
    }

    public void OnOKRewardClick()
    {
        rewardSmoothShow.Show(false);
        wheelButton.OnJustRun();
    }

    public void OnCloseRewardClick()
    {
        OnOKRewardClick();
    }
}
