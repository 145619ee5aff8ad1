/*
 * Boots the game through the test host and drives the Start, Levels, Character and Main scenes
 * with its click, drag and wait commands. It then checks the text dump returned by Run and the
 * Storage and GameManager state behind it. Shows and Line pick a single node's line out of that
 * dump, so each assertion compares one path with its expected text or sprite. The expected numbers
 * are built from the starting state of three hearts and no money, where each heart plus click adds
 * one heart and each money plus click adds 1000.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 1-11: the Start, Levels and Character scenes as the host builds them, driven by the
/// host's commands.
/// </summary>
public class MenuTests : HostTest
{
    /// <summary>
    /// Compares the whole line, so extra text around the value fails. A missing node also fails,
    /// because Line gives null for it.
    /// </summary>
    static void Shows(string show, string path, string text)
    {
        Assert.Equal(path + " text=\"" + text + "\"", Line(show, path));
    }

    /// <summary>
    /// Scene paths shared by the assertions. Slots nests under Goals, so Slots +
    /// "Storage-Rope/Amount" expands to Canvas/GoalsPanel/Panel/StoragePanel/Storage-Rope/Amount.
    /// </summary>
    const string Menu = "Canvas/StartMenu/";
    const string Hearts = "Canvas/StatusBar/Hearts/Number";
    const string Money = "Canvas/StatusBar/Money/Number";
    const string Settings = "Canvas/SettingsPanel/Content/";
    const string Goals = "Canvas/GoalsPanel/Panel/";
    const string Slots = Goals + "StoragePanel/";

    // Job 1
    [Fact]
    public void BootStartsANewGameAndKeepsOneGameManager()
    {
        // Captured before the round trip to Levels and back, so Assert.Same below proves the scene
        // loads keep this very instance.
        var manager = GameManager.Instance;
        var show = Run();
        Assert.StartsWith("scene Start", show);
        Shows(show, Hearts, "3");
        Shows(show, Money, "0");
        Shows(show, "Canvas/StatusBar/Hearts/Time", "00:10");

        show = Run("click StartMenu.OnStartClick", "wait 0.5", "click Levels.OnBackClick", "wait 0.5");
        Assert.StartsWith("scene Start", show);
        // Exactly one GameManager line is in the dump after returning to Start.
        Assert.Single(show.Split('\n'), l => l == "GameManager");
        Assert.Same(manager, GameManager.Instance);
    }

    // Job 2
    [Fact]
    public void StartButtonOpensTheLevelsScene()
    {
        var show = Run("click StartMenu.OnStartClick", "wait 0.1");
        Assert.StartsWith("scene Levels", show);
        Shows(show, "Canvas/Levels/LevelsGrid/Level1/Number", "1");
    }

    // Job 3
    [Fact]
    public void SettingsSaveSwitchesTheLanguage()
    {
        var show = Run("click StartMenu.OnSettingsClick", "wait 0.5");
        Shows(show, Settings + "Localization", "ENGLISH");

        show = Run("click SettingsPanel.OnLocalizationClick", "wait 0.5");
        Shows(show, Settings + "Localization", "RUSSIAN");
        // Flipping the language also moves the switch's Mover sprite to switch-on.
        Assert.Equal(Settings + "LanguageSwitch/Mover sprite=switch-on", Line(show, Settings + "LanguageSwitch/Mover"));

        show = Run("click SettingsPanel.OnSaveClick", "wait 0.5");
        // Save closes the panel, so its Content node is gone from the dump.
        Assert.Null(Line(show, "Canvas/SettingsPanel/Content"));
        Shows(show, Menu + "StartButton/Label", "СТАРТ");
        Shows(show, Menu + "WheelButton/Label", "КОЛЕСО ФОРТУНЫ");
    }

    [Fact]
    public void SettingsCancelAndCloseKeepTheLanguage()
    {
        // Cancel discards the toggle, so reopening the panel shows ENGLISH again.
        Run("click StartMenu.OnSettingsClick", "wait 0.5", "click SettingsPanel.OnLocalizationClick",
            "click SettingsPanel.OnCancelClick", "wait 0.5");
        var show = Run("click StartMenu.OnSettingsClick", "wait 0.5");
        Shows(show, Settings + "Localization", "ENGLISH");

        // Close likewise drops the choice: the menu stays in English and CurrentLanguage is
        // unchanged.
        show = Run("click SettingsPanel.OnLocalizationClick", "click SettingsPanel.OnCloseClick", "wait 0.5");
        Assert.Null(Line(show, "Canvas/SettingsPanel/Content"));
        Shows(show, Menu + "StartButton/Label", "START");
        Assert.Equal("English", I2.Loc.LocalizationManager.CurrentLanguage);
    }

    // Job 4
    [Fact]
    public void WheelSpinGivesTheShownRewardAndThenCoolsDown()
    {
        // At the maximum of hearts, so the heart timer adds none during the spin.
        Run("click StatusBar.OnHeartPlusClicked", "click StatusBar.OnHeartPlusClicked");
        // After the twelve-second wait the Wheel node is gone and the reward popup is shown.
        var show = Run("click StartMenu.OnWheelClick", "wait 0.5", "click WheelPanel.OnSpinClick", "wait 12");
        Assert.Null(Line(show, "Canvas/WheelPanel/Wheel"));

        // The popup's sprite names the reward, e.g. reward-300-money; the text is its amount.
        var sprite = Line(show, "Canvas/WheelPanel/Reward/RewardImage").Split("sprite=")[1].Split('-');
        int amount = int.Parse(sprite[1]);
        Shows(show, "Canvas/WheelPanel/Reward/RewardText", amount.ToString());
        int[] items = Storage.storageItemsAmounts;
        switch (sprite[2])
        {
            case "money": Assert.Equal(amount, Storage.Money); break;
            // Hearts were raised to five before the spin, so a heart reward is counted on top of
            // five.
            case "hearts": Assert.Equal(5 + amount, Storage.HeartsNumber); break;
            case "ropes": Assert.Equal(amount, items[(int)ItemType.Rope]); break;
            case "shurikens": Assert.Equal(amount, items[(int)ItemType.Shuriken]); break;
            case "katana": Assert.Equal(amount, items[(int)ItemType.Katana]); break;
            case "bombs": Assert.Equal(amount, items[(int)ItemType.Bomb]); break;
            default: Assert.Fail("unknown reward " + sprite[2]); break;
        }

        // Once the reward is accepted the wheel is on cooldown: the timer reads 00:02, the
        // availability pin is hidden and the button refuses clicks.
        show = Run("click WheelPanel.OnOKRewardClick", "wait 0.5");
        Shows(show, Menu + "WheelButton/Timer/Text", "00:02");
        Assert.Null(Line(show, Menu + "WheelButton/AvailabilityPin"));
        Assert.StartsWith("not clickable", Host.Execute("click StartMenu.OnWheelClick"));

        // After 120 seconds the pin is back and the Timer node is gone.
        show = Run("wait 120");
        Assert.NotNull(Line(show, Menu + "WheelButton/AvailabilityPin"));
        Assert.Null(Line(show, Menu + "WheelButton/Timer"));
    }

    // Job 5
    [Fact]
    public void StatusBarPlusButtonsAddAHeartAndMoney()
    {
        // One heart click turns 3 into 4, two money clicks turn 0 into 2000, and Storage.Money
        // matches the label.
        var show = Run("click StatusBar.OnHeartPlusClicked", "click StatusBar.OnMoneyPlusClicked", "click StatusBar.OnMoneyPlusClicked");
        Shows(show, Hearts, "4");
        Shows(show, Money, "2000");
        Assert.Equal(2000, Storage.Money);
    }

    // Job 6
    [Fact]
    public void HeartTimerRefillsUpToTheMaximumOnly()
    {
        // Just over ten seconds adds one heart, taking 3 to 4, and the countdown restarts at
        // 00:10.
        var show = Run("wait 10.05");
        Shows(show, Hearts, "4");
        Shows(show, "Canvas/StatusBar/Hearts/Time", "00:10");

        // Forty more seconds would cover more than one refill, yet the count stops at the base
        // maximum of 5.
        show = Run("wait 10", "wait 30");
        Shows(show, Hearts, "5");
        // At the maximum the countdown is hidden (its Text disabled).
        Assert.Equal("Canvas/StatusBar/Hearts/Time", Line(show, "Canvas/StatusBar/Hearts/Time"));
    }

    [Fact]
    public void HeartTimerStopsInTheMainScene()
    {
        // Go costs one heart, taking 3 to 2. Fifteen seconds in Main then add none, though the
        // Start scene refilled a heart within ten.
        Run("click StartMenu.OnStartClick", "wait 0.5", "click Levels.OnLevelClick Level1", "wait 0.5", "click GoalsPanel.OnGoClick", "wait 0.5");
        Assert.Equal("Main", EngineHost.ActiveScene);
        Assert.Equal(2, Storage.HeartsNumber);
        Host.Execute("wait 15");
        Assert.Equal(2, Storage.HeartsNumber);
    }

    // Job 7
    [Fact]
    public void LevelSheetShowsLockedOpenAndNewCells()
    {
        // With levels up to 3 unlocked and level 1 won with two stars, the grid should show an
        // open, starred cell 1, a new cell 3 and locked cells from 4 on.
        Storage.UnlockLevel(3);
        Storage.SetStarsAndWon(1, 2);
        var show = Run("click StartMenu.OnStartClick", "wait 0.5");
        const string grid = "Canvas/Levels/LevelsGrid/";

        Assert.Equal(grid + "Level1 sprite=level-open", Line(show, grid + "Level1"));
        Assert.Equal(grid + "Level1/Stars sprite=star-2", Line(show, grid + "Level1/Stars"));
        Assert.Null(Line(show, grid + "Level1/New"));

        Assert.NotNull(Line(show, grid + "Level3/New"));
        Assert.Equal(grid + "Level3/Stars sprite=stars-new", Line(show, grid + "Level3/Stars"));
        Shows(show, grid + "Level3/Number", "3");

        // A locked cell shows its Lock node and no Stars, and refuses a click. Level12's Number
        // line carries no text.
        Assert.NotNull(Line(show, grid + "Level4/Lock"));
        Assert.Null(Line(show, grid + "Level4/Stars"));
        Assert.Equal(grid + "Level12/Number", Line(show, grid + "Level12/Number"));
        Assert.StartsWith("not clickable", Host.Execute("click Levels.OnLevelClick Level4"));
    }

    // Job 8
    [Fact]
    public void PickingALevelShowsGoalsAndToolsDragBothWays()
    {
        // Two ropes in memory make the storage slot show 2 before any drag.
        Storage.storageItemsAmounts[(int)ItemType.Rope] = 2;
        var show = Run("click StartMenu.OnStartClick", "wait 0.5", "click Levels.OnLevelClick Level1", "wait 0.5");
        Shows(show, Goals + "MoneyGoal2", "300");
        Shows(show, Goals + "ZombieGoal3", "2");
        Shows(show, Slots + "Storage-Rope/Amount", "2");

        // Each drag moves one rope between the matching storage and inventory slots.
        show = Run("drag Storage-Rope Inventory-Rope");
        Shows(show, Slots + "Storage-Rope/Amount", "1");
        Shows(show, Slots + "Inventory-Rope/Amount", "1");
        Assert.Equal(Slots + "Inventory-Rope/Image sprite=rope", Line(show, Slots + "Inventory-Rope/Image"));

        show = Run("drag Inventory-Rope Storage-Rope");
        Shows(show, Slots + "Storage-Rope/Amount", "2");
        Shows(show, Slots + "Inventory-Rope/Amount", "0");
        // An inventory slot emptied back to zero switches to the dull sprite.
        Assert.Equal(Slots + "Inventory-Rope/Image sprite=rope-dull", Line(show, Slots + "Inventory-Rope/Image"));
    }

    [Fact]
    public void DragsFromAnEmptySlotOrToAnotherToolMoveNothing()
    {
        Storage.storageItemsAmounts[(int)ItemType.Rope] = 1;
        Run("click StartMenu.OnStartClick", "wait 0.5", "click Levels.OnLevelClick Level1", "wait 0.5");
        // Three drags that move nothing: one from the empty katana slot, one from the rope slot
        // onto the bomb slot, and one from the rope slot onto itself.
        var show = Run("drag Storage-Katana Inventory-Katana", "drag Storage-Rope Inventory-Bomb", "drag Storage-Rope Storage-Rope");
        Shows(show, Slots + "Inventory-Katana/Amount", "0");
        Shows(show, Slots + "Inventory-Bomb/Amount", "0");
        Shows(show, Slots + "Storage-Rope/Amount", "1");
        // The item array stored under itemsStorageKey stays all zero after these drags.
        Assert.Equal(new[] { 0, 0, 0, 0 }, Storage.GetItem<int[]>(StorageController.itemsStorageKey));
    }

    // Job 9
    [Fact]
    public void GoCostsAHeartTakesTheToolsAndLoadsMainWithTheDialog()
    {
        Storage.storageItemsAmounts[(int)ItemType.Bomb] = 3;
        // Two of the three bombs are dragged to the inventory before Go.
        Run("click StartMenu.OnStartClick", "wait 0.5", "click Levels.OnLevelClick Level1", "wait 0.5",
            "drag Storage-Bomb Inventory-Bomb", "drag Storage-Bomb Inventory-Bomb", "click GoalsPanel.OnGoClick", "wait 0.5");

        Assert.Equal("Main", EngineHost.ActiveScene);
        // Go spends a heart, taking 3 to 2, and records level 1, leaving only the one undragged
        // bomb in storage.
        Assert.Equal(2, Storage.HeartsNumber);
        Assert.Equal(1, Storage.LevelIndex);
        Assert.Equal(new[] { 0, 0, 0, 1 }, Storage.storageItemsAmounts);
        // The dialog stored for Main holds Level1's three replica keys, in order.
        var dialog = Storage.GetItem<DialogData>(DialogController.storageDialogKey);
        Assert.Equal(new[] { "Dialog/Level1/1", "Dialog/Level1/2", "Dialog/Level1/3" }, dialog.dialogItems.Select(i => i.replicaKey));
    }

    [Fact]
    public void ClosingTheGoalsPanelStartsNothing()
    {
        var show = Run("click StartMenu.OnStartClick", "wait 0.5", "click Levels.OnLevelClick Level1", "wait 0.5",
            "click GoalsPanel.OnCloseClick", "wait 0.5");
        Assert.StartsWith("scene Levels", show);
        Assert.Null(Line(show, "Canvas/GoalsPanel/Panel"));
        // Closing the goals panel takes no heart, so the count is still 3.
        Assert.Equal(3, Storage.HeartsNumber);
    }

    // Job 10
    [Fact]
    public void LevelsBackAndCharacterButtonsChangeScene()
    {
        // Character and Back make a round trip: Start, Levels, Character, Levels, Start.
        Assert.StartsWith("scene Character", Run("click StartMenu.OnStartClick", "wait 0.5", "click Levels.OnCharacterClick", "wait 0.5"));
        Assert.StartsWith("scene Levels", Run("click CharacterScreen.OnBackClick", "wait 0.5"));
        Assert.StartsWith("scene Start", Run("click Levels.OnBackClick", "wait 0.5"));
    }

    const string Rows = "Canvas/CharacterScreen/";

    /// <summary>
    /// Each money click adds 1000, so moneyClicks sets the funds before the Levels scene is opened
    /// and its Character button is clicked.
    /// </summary>
    static string OpenCharacter(int moneyClicks)
    {
        for (int i = 0; i < moneyClicks; i++)
            Run("click StatusBar.OnMoneyPlusClicked");
        return Run("click StartMenu.OnStartClick", "wait 0.5", "click Levels.OnCharacterClick", "wait 0.5");
    }

    // Job 11
    [Fact]
    public void BuyingAnUpgradeRaisesItsLevelAndTheInfoListsItsValues()
    {
        var show = OpenCharacter(1);
        Shows(show, Rows + "Heart/BuyButton/Price", "100");

        // Buying Heart level 1 costs 100, taking 1000 to 900. It fills the first cell, raises the
        // next price to 200 and lifts the heart maximum from 5 to 6.
        show = Run("click Parameter.OnBuyClick Heart");
        Shows(show, Money, "900");
        Assert.Equal(Rows + "Heart/Cell1 sprite=cell-full", Line(show, Rows + "Heart/Cell1"));
        Assert.Equal(Rows + "Heart/Cell2 sprite=cell-empty", Line(show, Rows + "Heart/Cell2"));
        Shows(show, Rows + "Heart/BuyButton/Price", "200");
        Assert.Equal(1, Storage.GetAbilityLevel(AbilityType.Heart));
        Assert.Equal(6, GameManager.HeartTimer.MaxHearts);

        // The info window lists one line per upgrade level, from 10 money a zombie at level 1 up
        // to 50 at level 5.
        show = Run("click Parameter.OnInfoClick Booty", "wait 0.5");
        const string window = "Canvas/InfoWindow/Content/Window/";
        Shows(show, window + "Header", "Booty");
        Shows(show, window + "Level1", "+ 10 money a zombie");
        Shows(show, window + "Level5", "+ 50 money a zombie");

        Assert.StartsWith("scene Levels", Run("click InfoWindow.OnOKClick", "click CharacterScreen.OnBackClick", "wait 0.5"));
        // Leaving the Character scene has written save.bin in the host's folder.
        Assert.True(File.Exists(Path.Combine(folder, "save.bin")));
    }

    [Fact]
    public void BuyWithoutEnoughMoneyDoesNothing()
    {
        var show = OpenCharacter(0);
        // With no money the buy button does not accept the click, and nothing changes.
        Assert.StartsWith("not clickable", Host.Execute("click Parameter.OnBuyClick Heart"));
        show = Run();
        Shows(show, Money, "0");
        Assert.Equal(Rows + "Heart/Cell1 sprite=cell-empty", Line(show, Rows + "Heart/Cell1"));
        Assert.Equal(0, Storage.GetAbilityLevel(AbilityType.Heart));
        Assert.Equal(5, GameManager.HeartTimer.MaxHearts);
    }

    [Fact]
    public void AHigherHeartLevelLetsTheTimerRefillPastTheBase()
    {
        // Hearts are first raised to the base maximum of 5, so any extra heart can only come from
        // the raised maximum.
        Run("click StatusBar.OnHeartPlusClicked", "click StatusBar.OnHeartPlusClicked");
        OpenCharacter(1);
        var show = Run("click Parameter.OnBuyClick Heart", "wait 10.1");
        Shows(show, Hearts, "6");
        // Twenty more seconds add nothing at the new maximum of 6.
        Shows(Run("wait 20"), Hearts, "6");
    }

    [Fact]
    public void TheSaveWrittenByBackIsReadOnTheNextStart()
    {
        OpenCharacter(2);
        // Starting from 2000 money: two Booty buys at 200 and 400, one Heart buy at 100, and one
        // heart click taking 3 to 4, all before Back writes the save.
        Run("click Parameter.OnBuyClick Booty", "click Parameter.OnBuyClick Booty", "click Parameter.OnBuyClick Heart",
            "click StatusBar.OnHeartPlusClicked", "click CharacterScreen.OnBackClick", "wait 0.5");

        // Starting the host again from the same folder reads that save back.
        Host.Start(folder);
        var show = Run();
        // 2000 minus 700 leaves 1300, and the raised heart maximum of 6 survives the restart.
        Shows(show, Money, (2000 - 200 - 400 - 100).ToString());
        Shows(show, Hearts, "4");
        Assert.Equal(2, Storage.GetAbilityLevel(AbilityType.Booty));
        Assert.Equal(6, GameManager.HeartTimer.MaxHearts);
        show = Run("click StartMenu.OnStartClick", "wait 0.5", "click Levels.OnCharacterClick", "wait 0.5");
        Assert.Equal(Rows + "Booty/Cell2 sprite=cell-full", Line(show, Rows + "Booty/Cell2"));
    }
}
