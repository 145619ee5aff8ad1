/*
 * Plays whole levels through the host's text commands and checks the outcome in the screen dump
 * that Run returns. The dump has one line per shown object: its path, then a grid cell, a sprite
 * or a quoted text. Each test first calls Play, which brings a level to the point where input is
 * free. It then sends keys, swipes, clicks and waits, and the small helpers pick single lines or
 * text values out of the dump. Besides the dump, tests read state straight from the singletons,
 * the storage, the physics overlap queries and Time.timeScale. Some put tool amounts into storage
 * before Play, so a drag can move them into the level's inventory.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 12-28: the Main scene as the host builds it, reached the way a player reaches it (Start,
/// Levels, a level, Go) and played with keys, swipes and clicks. The maps are
/// src/Resources/Maps/Chapter1; each test names the cells it relies on.
/// </summary>
public class LevelTests : HostTest
{
    /// <summary>
    /// Matches a whole line exactly, so the cell and the sprite must both agree. Line, by contrast,
    /// matches only the path and returns the full line.
    /// </summary>
    static bool Has(string show, string line) => show.Split('\n').Contains(line);

    /// <summary>
    /// Gives null once the player object is no longer shown, as after a death.
    /// </summary>
    static string Player(string show) => Line(show, "Player(Clone)");

    /// <summary>
    /// Takes what follows the first ` text="` and strips the closing quote, so a line ending in
    /// text="LEVEL 1" gives LEVEL 1. A path that is not shown gives null, and a shown line is
    /// expected to carry a text part.
    /// </summary>
    static string Text(string show, string path)
    {
        var line = Line(show, path);
        return line == null ? null : line.Split(" text=\"")[1].TrimEnd('"');
    }

    /// <summary>
    /// Start, Levels, the level (unlocked first), the storage drags, Go; then through the intro,
    /// skipping the dialog where the level has one.
    /// </summary>
    static void Play(int level, params string[] drags)
    {
        // Makes the level button clickable on a fresh data folder, where only level 1 is open at
        // first.
        Storage.UnlockLevel(level);
        Run("click StartMenu.OnStartClick", "click Levels.OnLevelClick Level" + level);
        // The drags run after the level is chosen and before Go, so the tools move from storage
        // into this level's inventory. With no drags this step only reads the screen.
        Run(drags);
        Run("click GoalsPanel.OnGoClick", "wait 0.5");
        // Only levels that have an intro dialog need the skip; the others go straight on to the
        // banner.
        if (Singleton<LevelController>.Instance.dialogController.HasDialog)
            Run("click DialogController.OnSkipClicked");
        // The intro and the banner keep input locked. Waiting here, with a 6-second limit, means
        // every test starts its own commands with a free player.
        Assert.True(EngineHost.RunUntil(() => !Singleton<InputController>.Instance.InputLocked, 6f));
    }

    /// <summary>
    /// Gives the first live object of that type, or null when there is none, as the light check
    /// after the bomb relies on.
    /// </summary>
    static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault();

    /// <summary>
    /// A panel's visibility is the alpha of the CanvasGroup on its first child. The win checks read
    /// 1 as shown and 0 as hidden.
    /// </summary>
    static float Alpha(MonoBehaviour panel) => panel.transform.GetChild(0).GetComponent<CanvasGroup>().alpha;

    /// <summary>
    /// These are path prefixes for the tool slots in the bottom bar and for the win panel's
    /// content.
    /// </summary>
    const string Slots = "Canvas/LowBar/";
    const string Win = "Canvas/WinPanel/Content/";

    // Job 12
    [Fact]
    public void LevelLoadSpawnsTheTilesInsideBordersAndReadsTheGoals()
    {
        Play(6);
        var show = Run();
        // Cells are whole grid coordinates, with x first; the player starts in the corner cell (0,
        // 0) on this map.
        Assert.True(Has(show, "Player(Clone) (0, 0) sprite=ninja"));
        Assert.True(Has(show, "ZombieVertical(Clone) (1, 5) sprite=zombie"));
        Assert.True(Has(show, "Map/ItemKatana(Clone) (1, 0) sprite=katana"));
        Assert.True(Has(show, "Map/Crate(Clone) (1, 2) sprite=crate"));
        Assert.True(Has(show, "Map/Crystal(Clone) (2, 6) sprite=crystal-1"));
        Assert.True(Has(show, "Map/Wall(Clone) (6, 6) sprite=wall"));
        // The crack marker on the Objects layer breaks the wall under it.
        Assert.True(Has(show, "Map/Wall(Clone) (1, 4) sprite=wall-cracked"));
        // Colliders sit on cell centres, so the point (1.5, 4.5) hits the wall in cell (1, 4).
        Assert.Equal("WallCracked", Physics2D.OverlapPoint(new Vector2(1.5f, 4.5f)).tag);

        var map = Singleton<MapReader>.Instance;
        // The map is 7 by 7, so cells run from 0 to 6 on both axes.
        Assert.Equal((7, 7), (map.mapWidth, map.mapHeight));
        // Each goal kind is read as three numbers, in map order.
        Assert.Equal(new[] { 0, 100, 200 }, map.goals.money);
        Assert.Equal(new[] { 0, 1, 1 }, map.goals.zombies);
        // Spaces around and between the numbers do not count.
        Assert.Equal(new[] { 0, 100, 200 }, new LevelGoals(" 0  100 200 ", "0 1 1").money);
        Assert.Equal(3, Singleton<LevelController>.Instance.victoryCrystalsCount);

        // Each point lies one cell outside a different side of the 7-by-7 map: left at x -0.5,
        // right at x 7.5, below at y -0.5 and above at y 7.5. All four hit a border collider.
        foreach (var cell in new[] { new Vector2(-0.5f, 3.5f), new Vector2(7.5f, 0.5f), new Vector2(3.5f, -0.5f), new Vector2(6.5f, 7.5f) })
            Assert.Equal("MapBorder", Physics2D.OverlapPoint(cell).tag);
        // The point (6.5, 0.5) is the empty cell (6, 0) inside the map, so nothing is there.
        Assert.Null(Physics2D.OverlapPoint(new Vector2(6.5f, 0.5f)));
    }

    // Job 13
    [Fact]
    public void IntroTypesTheDialogInTheCurrentLanguageThenShowsTheBanner()
    {
        // The language is set before the scene loads, so the dialog is built in Russian. The two
        // expected strings are looked up in that same language.
        I2.Loc.LocalizationManager.CurrentLanguage = "Russian";
        string first = I2.Loc.ScriptLocalization.Get("Dialog/Level1/1");
        string second = I2.Loc.ScriptLocalization.Get("Dialog/Level1/2");
        // This confirms that the lookup really switched language before anything is compared.
        Assert.StartsWith("Учитель", first);

        var show = Run("click StartMenu.OnStartClick", "click Levels.OnLevelClick Level1", "click GoalsPanel.OnGoClick", "wait 0.2");
        string typed = Text(show, "Canvas/Dialog/Label");
        // After 0.2 s the label holds a non-empty proper prefix of the first line, which shows the
        // text is typed out over time. The text is passed as the message, so a failure shows what
        // was typed.
        Assert.True(typed.Length > 0 && typed.Length < first.Length && first.StartsWith(typed), typed);
        Assert.NotNull(Line(show, "Canvas/Dialog/LeftCell/Avatar sprite=avatar-ninja"));

        // Input stays locked all through the intro.
        show = Run("key RightArrow", "click DialogController.OnNextClicked", "wait 0.1");
        // The first Next finishes the line being typed instead of moving on. The arrow key before
        // it changed nothing.
        Assert.Equal(first, Text(show, "Canvas/Dialog/Label"));
        show = Run("click DialogController.OnNextClicked", "wait 0.1");
        // The arguments are reversed on purpose: the second line is again only partly typed, so
        // the expected text must start with what is shown.
        Assert.StartsWith(Text(show, "Canvas/Dialog/Label"), second);
        Assert.NotNull(Line(show, "Canvas/Dialog/RightCell/Avatar sprite=avatar-master"));
        // Only the speaker's cell is shown, so the left cell goes when the master speaks on the
        // right.
        Assert.Null(Line(show, "Canvas/Dialog/LeftCell"));

        show = Run("click DialogController.OnSkipClicked", "wait 0.2");
        Assert.Null(Line(show, "Canvas/Dialog"));
        // Skip closes the dialog but keeps the blur for the level banner that follows.
        Assert.NotNull(Line(show, "Main Camera/Blur"));
        show = Run("wait 1.5");
        Assert.Equal("LEVEL 1", Text(show, "Canvas/LevelPanel/Label"));
        // Under the banner, input is still locked, so a right key leaves the player at the start
        // cell (0, 2).
        Assert.Equal("Player(Clone) (0, 2) sprite=ninja", Player(Run("key RightArrow", "wait 1")));

        show = Run("wait 1.5");
        Assert.Null(Line(show, "Canvas/LevelPanel"));
        Assert.Null(Line(show, "Main Camera/Blur"));
        // Another 1.5 s removes the banner and the blur and frees input, so right now slides the
        // player to (2, 2).
        Assert.Equal("Player(Clone) (2, 2) sprite=ninja", Player(Run("key RightArrow", "wait 2")));
    }

    /// <summary>
    /// Level 2: up over the heart, the katana and the chest, then right pushes the crystal at
    /// (1, 6) to (4, 6), in line with the two at (4, 5) and (4, 4).
    /// </summary>
    static string WinLevel2AndGoToMenu()
    {
        // The waits of 2 s and 3 s cover the slide and the win check. The menu button on the win
        // panel leads back to the level list used by ReplayLevel2.
        Run("key UpArrow", "wait 2", "key RightArrow", "wait 3");
        return Run("click WinPanel.OnMenuClick", "wait 0.5");
    }

    /// <summary>
    /// Replays level 2 from the level list. The 1.5 s wait lets either the consent notice or the
    /// banner appear.
    /// </summary>
    static string ReplayLevel2() => Run("click Levels.OnLevelClick Level2", "click GoalsPanel.OnGoClick", "wait 1.5");

    [Fact]
    public void OnlyAFirstWinKeepsPickedUpToolsAndAReplayAsksForConsent()
    {
        const int katana = (int)ItemType.Katana;
        Play(2);
        WinLevel2AndGoToMenu();
        // The katana picked up on the way is kept in storage after the first win.
        Assert.Equal(1, Storage.storageItemsAmounts[katana]);

        var show = ReplayLevel2();
        Assert.NotNull(Line(show, "Canvas/Notification/Content/Accept"));
        // Replaying a won level shows the notice first and holds back the banner until the player
        // answers.
        Assert.Null(Line(show, "Canvas/LevelPanel"));
        // Accepting with the toggle off goes on to the banner.
        show = Run("pick DontShowAgain off", "click Notification.OnAcceptClick", "wait 1");
        Assert.Null(Line(show, "Canvas/Notification/Content"));
        Assert.NotNull(Line(show, "Canvas/LevelPanel"));
        // This waits out the banner, as Play would, before the moves.
        Run("wait 3");
        WinLevel2AndGoToMenu();
        // The second win still leaves one katana, so a replay keeps no pickups.
        Assert.Equal(1, Storage.storageItemsAmounts[katana]);

        // With the toggle off nothing was stored, so the notice comes again; with it on, no more.
        Assert.NotNull(Line(ReplayLevel2(), "Canvas/Notification/Content/Accept"));
        // The 4 s wait covers the banner after accepting with the toggle on.
        Run("pick DontShowAgain on", "click Notification.OnAcceptClick", "wait 4");
        WinLevel2AndGoToMenu();
        show = ReplayLevel2();
        // Once the choice is stored, the replay skips the notice and goes straight to the banner.
        Assert.Null(Line(show, "Canvas/Notification/Content"));
        Assert.NotNull(Line(show, "Canvas/LevelPanel"));
    }

    // Job 14
    [Fact]
    public void ArrowsAndSwipesSlideThePlayerAndEachFinishedMoveIsATurn()
    {
        Play(4);
        int turns = 0;
        // Counts only OnTurnEnded events from this level's controller.
        Singleton<LevelController>.Instance.LevelEvent += (type, data) => turns += type == LevelEventType.OnTurnEnded ? 1 : 0;

        // A swipe of (0, 100) moves up. After 0.1 s the player is no longer shown at (0, 3), and a
        // floor tile is shown while the move runs.
        var show = Run("swipe 0 100", "wait 0.1");
        Assert.DoesNotContain("(0, 3)", Player(show));
        Assert.NotNull(Line(show, "FloorTile(Clone)"));
        // Asked for while sliding up, the move right runs once the slide ends.
        show = Run("key RightArrow", "wait 2");
        Assert.Equal("Player(Clone) (6, 6) sprite=ninja", Player(show));
        // Two finished moves give exactly two turns, and the floor tile is gone once nothing
        // moves.
        Assert.Equal(2, turns);
        Assert.Null(Line(show, "FloorTile(Clone)"));

        // The swipe (-100, 20) is taken as left, so the player slides from (6, 6) to (0, 6) and a
        // third turn ends.
        show = Run("swipe -100 20", "wait 2");
        Assert.Equal("Player(Clone) (0, 6) sprite=ninja", Player(show));
        Assert.Equal(3, turns);
    }

    // Job 15
    [Fact]
    public void PushSlidesABlockUntilTheCellPastItIsTaken()
    {
        Storage.storageItemsAmounts[(int)ItemType.Shuriken] = 1;
        // One shuriken is put into storage and dragged into level 8's inventory, so the shuriken
        // slot has something to throw later.
        Play(8, "drag Storage-Shuriken Inventory-Shuriken");
        var show = Run("key RightArrow", "wait 2");
        Assert.Equal("Player(Clone) (2, 4) sprite=ninja", Player(show));
        Assert.True(Has(show, "Map/Crate(Clone) (3, 4) sprite=crate"));
        // The query with the pushable mask finds the crate on its new cell centre.
        Assert.Equal("Crate", Physics2D.OverlapPoint(new Vector2(3.5f, 4.5f), Utils.pushableMask).tag);

        // Against the wall at (4, 4) the crate stays, and so does the player.
        show = Run("key RightArrow", "wait 1");
        Assert.Equal("Player(Clone) (2, 4) sprite=ninja", Player(show));
        Assert.True(Has(show, "Map/Crate(Clone) (3, 4) sprite=crate"));

        // The crate goes with its spent cloud; the next push still raises one.
        show = Run("wait 2", "click Slot.OnTouch ShurikenSlot", "key RightArrow", "wait 0.5");
        Assert.Null(Line(show, "Map/Crate(Clone)"));
        // Four moves lead round to pushing a crystal up. While pushed, it is shown under the
        // player, and the cloud is shown under the crystal.
        show = Run("key LeftArrow", "wait 2", "key DownArrow", "wait 2", "key RightArrow", "wait 2", "key UpArrow", "wait 0.5");
        Assert.NotNull(Line(show, "Player(Clone)/Crystal(Clone)/MistCloud(Clone)"));
    }

    // Job 16
    [Fact]
    public void WinShowsTheStarsReturnsUnusedToolsAndNextRecordsTheLevel()
    {
        Storage.storageItemsAmounts[(int)ItemType.Shuriken] = 2;
        // Two shurikens are in storage and one is dragged in, so storage holds one during the
        // level.
        Play(1, "drag Storage-Shuriken Inventory-Shuriken");
        Assert.Equal(1, Storage.storageItemsAmounts[(int)ItemType.Shuriken]);
        // The win panel's buttons are there but unseen until the win.
        Assert.Equal("not clickable: WinPanel.OnNextClick", Host.Execute("click WinPanel.OnNextClick"));

        // Right pushes the crystal to (3, 2) and completes a line, which brings up the win panel.
        var show = Run("key RightArrow", "wait 3");
        Assert.True(Has(show, "Map/Crystal(Clone) (3, 2) sprite=crystal-1"));
        Assert.Equal(1f, Alpha(Singleton<LevelController>.Instance.winPanel));
        Assert.NotNull(Line(show, "Main Camera/Blur"));
        Assert.NotNull(Line(show, "Map/Crystal(Clone)/WinEffect"));
        // One star was earned, so the money cell shows one star and only Star1 is filled.
        Assert.Equal(Win + "Cells/MoneyCell/Stars sprite=stars-1", Line(show, Win + "Cells/MoneyCell/Stars"));
        Assert.Equal("0", Text(show, Win + "Cells/ZombieCell/Value"));
        Assert.Equal(Win + "Stars/Star1 sprite=star-1", Line(show, Win + "Stars/Star1"));
        Assert.Equal(Win + "Stars/Star2 sprite=star-empty", Line(show, Win + "Stars/Star2"));
        // The unused shuriken is returned at the win, so storage is back to two.
        Assert.Equal(2, Storage.storageItemsAmounts[(int)ItemType.Shuriken]);
        // Nothing is recorded until the level is left.
        Assert.False(Storage.IsWon(1));
        Assert.Equal(1, Storage.OpenedLevelsCount);

        // Info swaps the win content for the goals panel, and closing that panel brings the win
        // title back.
        show = Run("click WinPanel.OnInfoClick", "wait 0.5");
        Assert.Equal("300", Text(show, "Canvas/GoalsPanel/Content/MoneyGoal2"));
        Assert.Null(Line(show, Win + "Title"));
        show = Run("click GoalsPanel.OnCloseClick", "wait 0.5");
        Assert.NotNull(Line(show, Win + "Title"));

        // Next records the win with its star, opens level 2 and writes save.bin. It then loads
        // level 2, whose chest sits at (0, 3).
        show = Run("click WinPanel.OnNextClick", "wait 0.5");
        Assert.Equal(2, Storage.LevelIndex);
        Assert.True(Storage.IsWon(1));
        Assert.Equal(1, Storage.GetStars(1));
        Assert.Equal(2, Storage.OpenedLevelsCount);
        Assert.True(File.Exists(Path.Combine(folder, "save.bin")));
        Assert.True(Has(show, "Map/ItemChest(Clone) (0, 3) sprite=chest"));
        // Level 1's dialog is not played again.
        Assert.Null(Line(show, "Canvas/Dialog"));

        // The progress and the storage tools outlive a restart of the game.
        Host.Start(folder);
        // After the restart on the same folder, the saved progress shows: level 1 has its star and
        // level 2 has no lock.
        show = Run("click StartMenu.OnStartClick", "wait 0.5");
        Assert.True(Has(show, "Canvas/Levels/LevelsGrid/Level1/Stars sprite=star-1"));
        Assert.Null(Line(show, "Canvas/Levels/LevelsGrid/Level2/Lock"));
        // The other shuriken went on into level 2.
        Assert.Equal(1, Storage.storageItemsAmounts[(int)ItemType.Shuriken]);
    }

    // Job 17
    [Fact]
    public void TouchingAZombieOrLosingACrystalEndsInDefeat()
    {
        Play(3);
        // The zombie walks to (5, 3) after the first move; the second runs through it.
        var show = Run("key RightArrow", "wait 2", "key UpArrow", "wait 2");
        // The player object is gone after touching the zombie, so Player gives null.
        Assert.Null(Player(show));
        Assert.Equal("YOU DIED", Text(show, "Canvas/DefeatPanel/Content/Text"));
        Assert.NotNull(Line(show, "Canvas/DefeatPanel/Content/Image sprite=defeat-death"));
        Assert.NotNull(Line(show, "Map/Crystal(Clone)/DefeatEffect"));

        // The 4 s wait covers the reload, the dialog-free intro and the banner, after which the
        // player is back at (0, 0).
        show = Run("click DefeatPanel.OnRestartClick", "wait 4");
        Assert.Equal("Player(Clone) (0, 0) sprite=ninja", Player(show));

        // A bomb set off beside a crystal loses it.
        Storage.storageItemsAmounts[(int)ItemType.Bomb] = 1;
        // This path is done by hand, because Play begins with the Start scene's button. It goes
        // pause, quit, choose level 1, drag the bomb in, Go, skip the dialog, then waits out the
        // banner.
        Run("click PausePanel.OnPauseClick", "click PausePanel.OnQuitClick", "wait 0.5", "click Levels.OnLevelClick Level1", "drag Storage-Bomb Inventory-Bomb",
            "click GoalsPanel.OnGoClick", "wait 0.5", "click DialogController.OnSkipClicked", "wait 4");
        show = Run("click Slot.OnTouch BombSlot", "wait 3");
        Assert.Equal("DEFEAT", Text(show, "Canvas/DefeatPanel/Content/Text"));
        // The bomb set off next to the crystal at (1, 2) removes it, which gives a defeat with its
        // own text.
        Assert.Null(Line(show, "Map/Crystal(Clone) (1, 2) sprite=crystal-1"));

        show = Run("click DefeatPanel.OnMenuClick", "wait 0.5");
        // Menu on the defeat panel returns to the level list and records nothing.
        Assert.StartsWith("scene Levels", show);
        Assert.False(Storage.IsWon(1));
    }

    // Job 18
    [Fact]
    public void PickupsGiveAHeartMoneyAndATool()
    {
        Play(2);
        // Level 2 starts with two hearts in storage.
        Assert.Equal(2, Storage.HeartsNumber);
        // One move up collects the heart, the chest and the katana on the way to (0, 6). The
        // counters and the slot update, and the picked objects leave the map.
        var show = Run("key UpArrow", "wait 2");
        Assert.Equal("Player(Clone) (0, 6) sprite=ninja", Player(show));
        Assert.Equal(3, Storage.HeartsNumber);
        Assert.Equal("3", Text(show, "Canvas/InfoBar/Lives/Value"));
        Assert.Equal("300", Text(show, "Canvas/InfoBar/Money/Value"));
        Assert.Equal("x1", Text(show, Slots + "KatanaSlot/Amount/Text"));
        Assert.NotNull(Line(show, Slots + "KatanaSlot/Item sprite=katana"));
        Assert.Null(Line(show, "Map/ItemHeart(Clone)"));
        Assert.Null(Line(show, "Map/ItemChest(Clone)"));
        Assert.Null(Line(show, "Map/ItemKatana(Clone)"));
    }

    // Job 19
    [Fact]
    public void SelectingAToolHighlightsItsReachUntilTheTurnEnds()
    {
        Play(11);
        Run("key UpArrow", "wait 2");
        var zombie = Find<Enemy>();
        // After one move up, the zombie stands at (6, 2).
        Assert.Equal(new Vector2(6f, 2f), (Vector2)zombie.transform.position);

        var show = Run("click Slot.OnTouch KatanaSlot", "wait 0.5");
        Assert.NotNull(Line(show, Slots + "KatanaSlot sprite=slot-selected"));
        // Selecting the katana marks the slot and shows four reach tiles. The player glows, and
        // the zombie's Twinkler is switched on.
        Assert.Equal(4, show.Split('\n').Count(l => l.StartsWith("AbilityTile(Clone)")));
        Assert.NotNull(Line(show, "Player(Clone)/PlayerGlow(Clone)"));
        Assert.True(zombie.Twinkler.enabled);

        show = Run("click Slot.OnTouch KatanaSlot", "wait 0.1");
        Assert.NotNull(Line(show, Slots + "KatanaSlot sprite=slot"));
        // Touching the slot again deselects the tool, and the tiles go at once.
        Assert.Null(Line(show, "AbilityTile(Clone)"));
        Run("wait 0.2");
        // The Twinkler switches off only after a further 0.2 s, so the earlier check would be too
        // soon.
        Assert.False(zombie.Twinkler.enabled);

        // Chosen again, the katana goes with the next move and the turn's end clears it.
        show = Run("click Slot.OnTouch KatanaSlot", "key DownArrow", "wait 2");
        // The move down uses up the katana, leaving x0 on a plain slot with no tiles.
        Assert.Equal("Player(Clone) (0, 0) sprite=ninja", Player(show));
        Assert.NotNull(Line(show, Slots + "KatanaSlot sprite=slot"));
        Assert.Equal("x0", Text(show, Slots + "KatanaSlot/Amount/Text"));
        Assert.Null(Line(show, "AbilityTile(Clone)"));
    }

    [Fact]
    public void ChoosingAnotherToolSwitchesToIt()
    {
        Storage.storageItemsAmounts[(int)ItemType.Katana] = 1;
        Play(3, "drag Storage-Katana Inventory-Katana");
        // Right picks up the shuriken at (5, 0); the zombie walks to (5, 3).
        var show = Run("key RightArrow", "wait 2", "click Slot.OnTouch KatanaSlot", "click Slot.OnTouch ShurikenSlot", "key UpArrow", "wait 2");
        Assert.Equal("Player(Clone) (5, 0) sprite=ninja", Player(show));
        Assert.Null(Line(show, "ZombieHorizontal(Clone)"));
        Assert.Equal("x0", Text(show, Slots + "ShurikenSlot/Amount/Text"));
        Assert.Equal("x1", Text(show, Slots + "KatanaSlot/Amount/Text"));
    }

    // Job 20
    [Fact]
    public void ShurikenBreaksACrateAndACrackedWallAndIsUsedUp()
    {
        Play(7);
        // The thrown shuriken breaks the crate, is not shown afterwards, and the player stays at
        // (2, 0) with one shuriken left.
        var show = Run("key RightArrow", "wait 2", "click Slot.OnTouch ShurikenSlot", "key UpArrow", "wait 0.5");
        Assert.Null(Line(show, "Map/Crate(Clone)"));
        Assert.Null(Line(show, "Shuriken(Clone)"));
        Assert.Equal("x1", Text(show, Slots + "ShurikenSlot/Amount/Text"));
        Assert.Equal("Player(Clone) (2, 0) sprite=ninja", Player(show));

        // The second throw comes from (2, 6) to the right and breaks the cracked wall at (3, 6),
        // leaving none.
        show = Run("click Slot.OnTouch ShurikenSlot", "key UpArrow", "wait 2", "click Slot.OnTouch ShurikenSlot", "key RightArrow", "wait 0.5");
        Assert.Equal("Player(Clone) (2, 6) sprite=ninja", Player(show));
        Assert.Null(Line(show, "Map/Wall(Clone) (3, 6)"));
        Assert.Equal("x0", Text(show, Slots + "ShurikenSlot/Amount/Text"));
        Assert.NotNull(Line(show, Slots + "ShurikenSlot sprite=slot"));

        // With none left the swipe moves again: the crystal now reaches the line.
        show = Run("key RightArrow", "wait 3");
        Assert.True(Has(show, "Map/Crystal(Clone) (6, 6) sprite=crystal-1"));
        Assert.Equal(1f, Alpha(Singleton<LevelController>.Instance.winPanel));
    }

    // Job 21
    [Fact]
    public void RopePullsABlockBackToThePlayer()
    {
        Play(4);
        // The black crystal crosses the soul first; then the rope waits at (4, 4).
        var show = Run("key RightArrow", "wait 2", "key UpArrow", "wait 2", "click Slot.OnTouch RopeSlot", "key RightArrow", "wait 0.2");
        // While the rope is out it is shown under the player.
        Assert.NotNull(Line(show, "Player(Clone)/Rope"));
        show = Run("wait 2");
        // The crystal is pulled back to (5, 4), beside the player at (4, 4), and completes the
        // winning line.
        Assert.True(Has(show, "Map/Crystal(Clone) (5, 4) sprite=crystal-1"));
        Assert.Equal(1f, Alpha(Singleton<LevelController>.Instance.winPanel));
    }

    [Fact]
    public void RopePullsAZombieWhichThenWalksAway()
    {
        Storage.storageItemsAmounts[(int)ItemType.Rope] = 1;
        Play(3, "drag Storage-Rope Inventory-Rope");
        var show = Run("key RightArrow", "wait 2", "click Slot.OnTouch RopeSlot", "key UpArrow", "wait 0.8");
        var zombie = Find<Enemy>();
        // 0.8 s after the throw, the zombie is already being pulled below its row 3.
        Assert.True(zombie.transform.position.y < 3f);
        show = Run("wait 2");
        // Dropped beside the player at (5, 1), it walks on up its column instead of into him.
        Assert.Equal("Player(Clone) (5, 0) sprite=ninja", Player(show));
        Assert.Equal("ZombieHorizontal(Clone) (5, 6) sprite=zombie", Line(show, "ZombieHorizontal(Clone)"));
        Assert.Equal("x0", Text(show, Slots + "RopeSlot/Amount/Text"));
        Assert.Null(Line(show, "Canvas/DefeatPanel/Content"));
    }

    // Job 22
    [Fact]
    public void KatanaCutsThroughCratesAndCrackedWallsAndKillsZombies()
    {
        Play(6);
        var show = Run("key RightArrow", "wait 2", "click Slot.OnTouch KatanaSlot", "key UpArrow", "wait 2");
        // With the katana selected, the move up cuts the crate at (1, 2), the cracked wall at (1,
        // 4) and the zombie at (1, 5), then stops at (1, 6).
        Assert.Equal("Player(Clone) (1, 6) sprite=ninja", Player(show));
        Assert.Null(Line(show, "Map/Crate(Clone)"));
        Assert.Null(Line(show, "Map/Wall(Clone) (1, 4)"));
        Assert.Null(Line(show, "ZombieVertical(Clone)"));
        // One hit effect is shown for each of the three things cut.
        Assert.Equal(3, show.Split('\n').Count(l => l.StartsWith("KatanaHit")));
        Assert.Equal(1, Singleton<UnitsController>.Instance.EnemiesKilled());
        Assert.Equal("x0", Text(show, Slots + "KatanaSlot/Amount/Text"));

        // Without the katana the player pushes again.
        show = Run("key RightArrow", "wait 3");
        Assert.True(Has(show, "Map/Crystal(Clone) (5, 6) sprite=crystal-1"));
        // The zombie killed by the katana counts toward the zombie goal on the win panel.
        Assert.Equal("1", Text(show, Win + "Cells/ZombieCell/Value"));
    }

    // Job 23
    [Fact]
    public void BombDestroysTheEightCellsAroundButNotTheBorders()
    {
        Play(12);
        // Touching the bomb slot sets the bomb off with no swipe needed.
        var show = Run("key RightArrow", "wait 2", "click Slot.OnTouch BombSlot", "wait 0.5");
        // While the fuse burns, the player shows the bomb sprite, the crate next to it still
        // stands and input stays locked.
        Assert.Equal("Player(Clone) (2, 0) sprite=ninja-bomb", Player(show));
        Assert.True(Has(show, "Map/Crate(Clone) (2, 1) sprite=crate"));
        Assert.True(Singleton<InputController>.Instance.InputLocked);

        show = Run("wait 1");
        // After one more second, the crate at (2, 1) and the wall at (3, 0) are gone. The crystal
        // at (2, 3), outside the eight cells, and the border cell below survive, and input is free
        // again.
        Assert.Null(Line(show, "Map/Crate(Clone)"));
        Assert.Null(Line(show, "Map/Wall(Clone) (3, 0)"));
        Assert.True(Has(show, "Map/Crystal(Clone) (2, 3) sprite=crystal-2"));
        Assert.Equal("MapBorder", Physics2D.OverlapPoint(new Vector2(2.5f, -0.5f)).tag);
        Assert.Equal("Player(Clone) (2, 0) sprite=ninja", Player(show));
        Assert.Equal("x0", Text(show, Slots + "BombSlot/Amount/Text"));
        Assert.False(Singleton<InputController>.Instance.InputLocked);

        show = Run("key UpArrow", "wait 3");
        Assert.True(Has(show, "Map/Crystal(Clone) (2, 5) sprite=crystal-2"));
        Assert.Equal(1f, Alpha(Singleton<LevelController>.Instance.winPanel));
    }

    // Job 24
    [Fact]
    public void ZombiesWalkEachTurnAndDieWithBloodBootyAndACount()
    {
        // Booty at level 1 is set before the level starts, so a kill pays money, 10 in this case.
        Storage.SetAbilityLevel(AbilityType.Booty, 1);
        Play(3);
        var zombie = Find<Enemy>();
        var show = Run("key RightArrow", "wait 2");
        Assert.Equal("ZombieHorizontal(Clone) (5, 3) sprite=zombie", Line(show, "ZombieHorizontal(Clone)"));
        // After one turn the zombie has walked to (5, 3) and faces left.
        Assert.Equal(Direction.LEFT, zombie.direction);

        show = Run("click Slot.OnTouch ShurikenSlot", "key UpArrow", "wait 0.5");
        Assert.Null(Line(show, "ZombieHorizontal(Clone)"));
        // Either of the two blood effects may be shown, so the check accepts both.
        Assert.NotNull(Line(show, "Blood1(Clone)") ?? Line(show, "Blood2(Clone)"));
        Assert.Equal("10", Text(show, "Canvas/InfoBar/Money/Value"));
        Assert.Equal(1, Singleton<UnitsController>.Instance.EnemiesKilled());
    }

    // Job 25
    [Fact]
    public void ACrystalPushedOverASoulTakesItsColour()
    {
        Play(10);
        // 0.8 s into the push right, the soul is gone and the crystal being pushed already shows
        // colour 3.
        var show = Run("key DownArrow", "wait 2", "key RightArrow", "wait 0.8");
        Assert.Null(Line(show, "Map/Soul(Clone)"));
        Assert.EndsWith("sprite=crystal-3", Line(show, "Player(Clone)/Crystal(Clone)"));
        show = Run("wait 3");
        // The recoloured crystal stops at (5, 3) and completes a line.
        Assert.True(Has(show, "Map/Crystal(Clone) (5, 3) sprite=crystal-3"));
        Assert.Equal(1f, Alpha(Singleton<LevelController>.Instance.winPanel));
    }

    // Job 26
    [Fact]
    public void EnteringAnAreaOpensItsZombieBox()
    {
        Play(5);
        var show = Run();
        Assert.NotNull(Line(show, "Map/ZombieBox(Clone) (4, 5) sprite=zombie-box"));
        // Before the area is entered, the box is shown and no zombie exists yet.
        Assert.Null(Line(show, "ZombieHorizontal(Clone)"));

        show = Run("key RightArrow", "wait 2");
        Assert.Null(Line(show, "Map/ZombieBox(Clone)"));
        Assert.Null(Line(show, "Map/Area(Clone)"));
        // Moving right enters the area: the box and the area go, and one zombie appears on the
        // box's cell (4, 5).
        Assert.Equal("ZombieHorizontal(Clone) (4, 5) sprite=zombie", Line(show, "ZombieHorizontal(Clone)"));
        Assert.Single(Singleton<UnitsController>.Instance.enemies);

        // Counted as any zombie: the bomb kills it for the zombie goal.
        show = Run("click Slot.OnTouch BombSlot", "wait 2", "key RightArrow", "wait 3");
        // The bomb breaks the wall at (5, 6), and the move that follows wins with the zombie
        // counted.
        Assert.Null(Line(show, "Map/Wall(Clone) (5, 6)"));
        Assert.Equal("1", Text(show, Win + "Cells/ZombieCell/Value"));
    }

    // Job 27
    [Fact]
    public void PausePanelStopsTimeShowsGoalsRestartsAndQuits()
    {
        Play(2);
        var show = Run("click PausePanel.OnPauseClick", "wait 0.5");
        // Pause sets timeScale to 0, and keys then move nothing.
        Assert.Equal(0f, Time.timeScale);
        Assert.NotNull(Line(show, "Canvas/PausePanel/Content/Resume"));
        Assert.NotNull(Line(show, "Main Camera/Blur"));
        Assert.Equal("Player(Clone) (0, 0) sprite=ninja", Player(Run("key UpArrow", "wait 1")));

        show = Run("click PausePanel.OnGoalsClick", "wait 0.5");
        Assert.Equal("900", Text(show, "Canvas/GoalsPanel/Content/MoneyGoal3"));
        // The goals panel replaces the pause content, and closing it brings the pause content
        // back.
        Assert.Null(Line(show, "Canvas/PausePanel/Content"));
        show = Run("click GoalsPanel.OnCloseClick", "wait 0.5");
        Assert.NotNull(Line(show, "Canvas/PausePanel/Content/Resume"));

        show = Run("click PausePanel.OnResumeClick", "wait 0.5");
        // Resume sets timeScale back to 1 and frees the moves.
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Line(show, "Canvas/PausePanel/Content"));
        Assert.Equal("Player(Clone) (0, 6) sprite=ninja", Player(Run("key UpArrow", "wait 2")));

        var level = Singleton<LevelController>.Instance;
        show = Run("key F12", "wait 4");
        // F12 reloads the level: there is a new controller, the player is back at (0, 0) and the
        // chest is back.
        Assert.NotSame(level, Singleton<LevelController>.Instance);
        Assert.Equal("Player(Clone) (0, 0) sprite=ninja", Player(show));
        Assert.True(Has(show, "Map/ItemChest(Clone) (0, 3) sprite=chest"));

        show = Run("click PausePanel.OnPauseClick", "click PausePanel.OnRestartClick", "wait 4");
        Assert.Equal("Player(Clone) (0, 0) sprite=ninja", Player(show));
        // Restarting from pause also puts timeScale back to 1, and quitting leads to the level
        // list.
        Assert.Equal(1f, Time.timeScale);
        Assert.StartsWith("scene Levels", Run("click PausePanel.OnPauseClick", "click PausePanel.OnQuitClick", "wait 0.5"));
    }

    // Job 28
    [Fact]
    public void CameraEffectsSpinningObjectsAndRealTimeParticles()
    {
        Storage.storageItemsAmounts[(int)ItemType.Shuriken] = 1;
        Play(12, "drag Storage-Shuriken Inventory-Shuriken");
        var camera = Singleton<CameraEffector>.Instance.transform;
        // This is the rest position the camera must come back to after each effect.
        Vector3 home = new Vector3(3.5f, 3.5f, -10f);
        // The intro ends moving the camera forward and back.
        Run("wait 0.3");
        // 0.3 s after the intro ends the camera is still off its rest depth, and a second later it
        // is home again.
        Assert.NotEqual(home.z, camera.localPosition.z);
        Assert.Equal("FPS: 60", Text(Run("wait 1"), "Canvas/FPS"));
        Assert.Equal(home, camera.localPosition);

        Run("click Slot.OnTouch ShurikenSlot", "key UpArrow");
        var blades = Find<Shuriken>().transform.GetChild(0);
        float angle = blades.eulerAngles.z;
        EngineHost.Frame();
        // A single frame is enough to turn the shuriken's first child.
        Assert.NotEqual(angle, blades.eulerAngles.z);

        // The bomb shakes the camera and its burst's light fades out.
        Run("wait 1", "key RightArrow", "wait 2", "click Slot.OnTouch BombSlot", "wait 1.05");
        var light = Find<Light>();
        // The light's intensity is read 1.05 s after the touch, when the burst is lit.
        float intensity = light.intensity;
        Run("wait 0.1");
        Assert.NotEqual(home, camera.localPosition);
        // 0.1 s later the camera is shaken off its rest position and the light is dimmer.
        Assert.True(light.intensity < intensity);
        Run("wait 1");
        Assert.Equal(home, camera.localPosition);
        // One more second ends the shake and removes the light.
        Assert.Null(Find<Light>());

        // Won, the level pauses; the crystals' win effects still run in real time.
        var show = Run("key UpArrow", "wait 3");
        // The win pauses time, yet the win effect's particle time still advances.
        Assert.Equal(0f, Time.timeScale);
        Assert.NotNull(Line(show, "Main Camera/Blur"));
        var effect = Find<UnscaledTimeParticle>().GetComponent<ParticleSystem>();
        float time = effect.time;
        Run("wait 0.1");
        Assert.NotEqual(time, effect.time);
    }

    [Fact]
    public void ASwipeIntoAWallMovesNothingAndEndsNoTurn()
    {
        Play(1);
        int turns = 0;
        Singleton<LevelController>.Instance.LevelEvent += (type, data) => turns += type == LevelEventType.OnTurnEnded ? 1 : 0;
        var show = Run("key LeftArrow", "wait 1", "swipe -80 0", "wait 1");
        // Level 1 starts at (0, 2) with the border to the left, so both the key and the swipe
        // leave the player there.
        Assert.Equal("Player(Clone) (0, 2) sprite=ninja", Player(show));
        // A blocked move ends no turn and shows no floor tile.
        Assert.Equal(0, turns);
        Assert.Null(Line(show, "FloorTile(Clone)"));
    }

    [Fact]
    public void AToolWithNoneLeftCannotBeSelected()
    {
        Play(1);
        var show = Run("click Slot.OnTouch RopeSlot", "wait 0.2");
        // With none left, touching the rope slot selects nothing and shows no reach tiles.
        Assert.NotNull(Line(show, Slots + "RopeSlot sprite=slot"));
        Assert.Equal(ItemType.None, Singleton<Inventory>.Instance.SelectedItem);
        Assert.Null(Line(show, "AbilityTile(Clone)"));
        // The swipe is a plain move and push, not a throw.
        show = Run("key RightArrow", "wait 3");
        Assert.Equal("Player(Clone) (2, 2) sprite=ninja", Player(show));
    }

    [Fact]
    public void ALineOfBlackCrystalsNeverWins()
    {
        Play(9);
        var show = Run("key UpArrow", "wait 3");
        // Three black crystals end in row 4 at (1, 4), (2, 4) and (3, 4). Their line gives no win:
        // the panel stays hidden and time keeps running.
        Assert.True(Has(show, "Map/Crystal(Clone) (3, 4) sprite=crystal-0"));
        Assert.True(Has(show, "Map/Crystal(Clone) (2, 4) sprite=crystal-0"));
        Assert.True(Has(show, "Map/Crystal(Clone) (1, 4) sprite=crystal-0"));
        Assert.Equal(0f, Alpha(Singleton<LevelController>.Instance.winPanel));
        Assert.Equal(1f, Time.timeScale);

        // The black crystal that crosses the soul takes colour two and completes its line.
        show = Run("key LeftArrow", "wait 2", "key DownArrow", "wait 2", "key RightArrow", "wait 3");
        // With colour two from the soul, the crystal at (4, 2) completes its line and the win
        // panel shows.
        Assert.True(Has(show, "Map/Crystal(Clone) (4, 2) sprite=crystal-2"));
        Assert.Equal(1f, Alpha(Singleton<LevelController>.Instance.winPanel));
    }

    [Fact]
    public void RestartAfterAWinDoesNotRecordIt()
    {
        Play(1);
        // A restart from the win panel reloads level 1 with its dialog, which is skipped, and the
        // player is back at (0, 2).
        var show = Run("key RightArrow", "wait 3", "click WinPanel.OnRestartClick", "wait 1", "click DialogController.OnSkipClicked", "wait 4");
        Assert.Equal("Player(Clone) (0, 2) sprite=ninja", Player(show));
        // Leaving by restart records nothing: the level is not won, no level opens and no save
        // file is written.
        Assert.False(Storage.IsWon(1));
        Assert.Equal(1, Storage.OpenedLevelsCount);
        Assert.False(File.Exists(Path.Combine(folder, "save.bin")));

        show = Run("click PausePanel.OnPauseClick", "click PausePanel.OnQuitClick", "wait 0.5");
        // In the level list, level 2 still shows the locked sprite.
        Assert.Equal("Canvas/Levels/LevelsGrid/Level2 sprite=level-locked", Line(show, "Canvas/Levels/LevelsGrid/Level2"));
    }
}
