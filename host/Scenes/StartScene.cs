using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Start scene: the GameManager object that then lives through every scene load, the start
/// menu, the settings panel, the wheel of fortune and the status bar.
/// </summary>
public static class StartScene
{
    // The wheel's rewards, in the order of WheelPanel.SpinEnded's cases.
    static readonly string[] rewardSprites =
    {
        "reward-100-money", "reward-3-hearts", "reward-300-money", "reward-5-shurikens",
        "reward-3-bombs", "reward-500-money", "reward-2-ropes", "reward-1-katana",
    };

    public static void Build()
    {
        // Awake runs in hierarchy order once the scene is built: GameManager caches the others,
        // PersistentStorage loads the save, and HeartTimer reads it; the menus come after.
        var manager = global::Build.Obj("GameManager");
        manager.AddComponent<GameManager>();
        manager.AddComponent<PersistentStorage>().LevelIndex = 1;

        var heartTimer = manager.AddComponent<HeartTimer>();
        heartTimer.timeForHeart = 10f;
        heartTimer.initialHeartNumber = 5;
        heartTimer.heartAbilityData = Assets.Ability(AbilityType.Heart);

        var canvas = global::Build.Ui("Canvas");
        canvas.AddComponent<Canvas>();

        var menu = global::Build.Ui("StartMenu", canvas.transform).AddComponent<StartMenu>();
        var settingsContent = BuildSettings(canvas.transform, menu);
        var wheelButton = BuildMenu(menu);
        MenuParts.StatusBar(canvas.transform);
        BuildWheel(canvas.transform, menu, wheelButton);

        // The I2 localization components on the settings panel and beside the menu.
        StartLocalization.Build(settingsContent, menu.transform);
    }

    static WheelTimerButton BuildMenu(StartMenu menu)
    {
        MenuParts.Button(menu.transform, "StartButton", menu, "OnStartClick", "START", "Menu/Start");
        MenuParts.Button(menu.transform, "SettingsButton", menu, "OnSettingsClick", "SETTINGS", "Menu/Settings");

        var wheel = MenuParts.Button(menu.transform, "WheelButton", menu, "OnWheelClick", "WHEEL OF FORTUNE", "Menu/Wheel");
        var timerButton = wheel.gameObject.AddComponent<WheelTimerButton>();
        timerButton.availabilityPin = global::Build.Image(wheel.transform, "AvailabilityPin", "wheel-available").gameObject;
        timerButton.timerObject = global::Build.Image(wheel.transform, "Timer", "wheel-timer").gameObject;
        global::Build.Text(timerButton.timerObject.transform, "Text", "00:00");
        return timerButton;
    }

    /// <summary>
    /// The settings panel; returns the content its SmoothShow fades.
    /// </summary>
    static Transform BuildSettings(Transform canvas, StartMenu menu)
    {
        var panel = global::Build.Ui("SettingsPanel", canvas);
        var settings = panel.AddComponent<SettingsPanel>();
        menu.settingsPanel = settings;
        var content = MenuParts.Fading(panel, "Content", false);

        MenuParts.Localize(global::Build.Text(content, "Title", "SETTINGS"), "Settings/Title");
        MenuParts.Localize(global::Build.Text(content, "LanguageLabel", "LANGUAGE"), "Settings/Language");
        settings.localization = global::Build.Text(content, "Localization", "ENGLISH");

        // The switch: its Image is the background, child 1 the mover; one press both slides it and
        // flips the language the panel would save.
        var toggle = global::Build.Button(content, "LanguageSwitch", settings, "OnLocalizationClick");
        ((RectTransform)toggle.transform).sizeDelta = new Vector2(120f, 50f);
        toggle.GetComponent<Image>().sprite = global::Build.Sprite("switch-background");
        global::Build.Image(toggle.transform, "Track", "switch-track");
        global::Build.Image(toggle.transform, "Mover", "switch-off");
        var trigger = toggle.gameObject.AddComponent<Trigger>();
        trigger.onSprite = global::Build.Sprite("switch-on");
        trigger.onColor = new Color(0.3f, 0.8f, 0.4f);
        trigger.offColor = new Color(0.6f, 0.6f, 0.6f);
        global::Build.Wire(toggle, trigger, "OnPointerDown");

        MenuParts.Button(content, "SaveButton", settings, "OnSaveClick", "SAVE", "Settings/Save");
        MenuParts.Button(content, "CancelButton", settings, "OnCancelClick", "CANCEL", "Settings/Cancel");
        global::Build.Button(content, "CloseButton", settings, "OnCloseClick");
        return content;
    }

    static void BuildWheel(Transform canvas, StartMenu menu, WheelTimerButton wheelButton)
    {
        // The physics wheel lives in the world, inactive until the panel shows it. The clicker's
        // joint hangs straight below its base, so the clicker angle is 0 at rest
        // (a whole unit apart, which keeps that angle exactly 0).
        var emulatorObject = global::Build.Obj("WheelEmulator");
        emulatorObject.transform.position = new Vector3(100f, 0f, 0f);
        var emulator = emulatorObject.AddComponent<WheelEmulator>();
        global::Build.Obj("Wheel", emulatorObject.transform).AddComponent<Rigidbody2D>();
        emulator.clickerBase = global::Build.Obj("ClickerBase", emulatorObject.transform).transform;
        emulator.clickerBase.localPosition = new Vector3(0f, 1.5f, 0f);
        emulator.clickerJoint = global::Build.Obj("ClickerJoint", emulatorObject.transform).transform;
        emulator.clickerJoint.localPosition = new Vector3(0f, 0.5f, 0f);
        emulator.clickerJoint.gameObject.AddComponent<Rigidbody2D>();
        emulatorObject.SetActive(false);

        var panelObject = global::Build.Ui("WheelPanel", canvas);
        var panel = panelObject.AddComponent<WheelPanel>();
        menu.wheelPanel = panel;
        panel.wheelButton = wheelButton;
        panel.emulator = emulator;

        // Two SmoothShows in this order: the wheel, then the reward popup.
        var wheelContent = MenuParts.Fading(panelObject, "Wheel", false);
        var rewardContent = MenuParts.Fading(panelObject, "Reward", false);

        panel.wheelTransform = (RectTransform)global::Build.Image(wheelContent, "WheelDisc", "wheel").transform;
        panel.clickerTransform = (RectTransform)global::Build.Image(wheelContent, "Clicker", "wheel-clicker").transform;
        panel.spinButton = MenuParts.Button(wheelContent, "SpinButton", panel, "OnSpinClick", "SPIN");
        panel.closeButton = global::Build.Button(wheelContent, "CloseButton", panel, "OnCloseClick");

        panel.rewardSprites = new Sprite[rewardSprites.Length];
        for (int i = 0; i < rewardSprites.Length; i++)
            panel.rewardSprites[i] = global::Build.Sprite(rewardSprites[i]);
        panel.rewardImage = global::Build.Image(rewardContent, "RewardImage", null);
        panel.rewardText = global::Build.Text(rewardContent, "RewardText", "");
        MenuParts.Button(rewardContent, "OKButton", panel, "OnOKRewardClick", "OK");
        global::Build.Button(rewardContent, "CloseButton", panel, "OnCloseRewardClick");
    }
}
