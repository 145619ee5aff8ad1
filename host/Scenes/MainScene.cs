/*
 * Builds the Main level scene in code, before any of its scripts run: managers, the particle
 * spawner, the path tiles, the camera with its blur, the map reader, the borders, then a canvas of
 * bars and panels, and LevelController last. Each helper creates its objects, attaches the
 * component, fills its fields and returns that component. Build then hands the returned components
 * to Inventory and LevelController. No other state is shared between the helpers. Each method
 * relies on the global Build helpers to create objects, sprites, text and button wiring.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The Main scene: one level. Objects are made in the scene file's order, so Awake runs the
/// managers first and LevelController last: its Awake reads the map and instantiates the player,
/// whose Awake needs the input controller.
/// </summary>
public static class MainScene
{
    public static void Build()
    {
        global::Build.Obj("InputController").AddComponent<InputController>();
        global::Build.Obj("UnitsController").AddComponent<UnitsController>().bootyCharacterData = Assets.Ability(AbilityType.Booty);
        // Kept in a local because its lowBarUI can only be set once the canvas's low bar exists,
        // further down.
        var inventory = global::Build.Obj("Inventory").AddComponent<Inventory>();
        Particles();
        // The two path components take their tile in differently named fields, tile and
        // tilePrefab; both come from TilePrefab.
        global::Build.Obj("AbilityPath").AddComponent<AbilityPath>().tile = TilePrefab("AbilityTile", "ability-path");
        global::Build.Obj("FloorPath").AddComponent<FloorPath>().tilePrefab = TilePrefab("FloorTile", "floor-path");

        var camera = global::Build.Obj("Main Camera");
        // At z = -10 the camera sits in front of sprites at z = 0, since a Unity camera looks
        // along +z by default.
        camera.transform.position = new Vector3(3.5f, 3.5f, -10f);
        camera.AddComponent<Camera>();
        // The blur is a child of the camera, so shakes and the intro move carry it along; it
        // starts inactive until CameraEffector.Blur turns it on.
        var blur = global::Build.Obj("Blur", camera.transform);
        blur.AddComponent<SpriteRenderer>().sprite = global::Build.Sprite("blur");
        blur.SetActive(false);
        // CameraEffector stores this local position as home in Awake, here (3.5, 3.5, -10), and
        // every shake or intro move ends by returning to it.
        camera.AddComponent<CameraEffector>().blur = blur;

        // The reader is only created here; it reaches LevelController through the mapReader field
        // at the end of Build.
        var mapReader = Map();
        global::Build.Obj("EventSystem").AddComponent<EventSystem>();
        Borders();

        var canvas = global::Build.Ui("Canvas");
        canvas.AddComponent<Canvas>();
        var infoBar = InfoBar(canvas.transform);
        var lowBar = LowBar(canvas.transform);
        // Inventory gets the same LowBar instance that LevelController receives below.
        inventory.lowBarUI = lowBar;
        var winPanel = WinPanel(canvas.transform);
        var defeatPanel = DefeatPanel(canvas.transform);
        var dialog = Dialog(canvas.transform);
        var levelPanel = LevelPanel(canvas.transform);
        var notification = Notification(canvas.transform);
        PausePanel(canvas.transform);
        // As in the Levels scene, without the storage: here it only shows the map's goals.
        MenuParts.GoalsPanel(canvas.transform, "Content", out _);
        // The FPS component sits on the text object itself, not on the canvas.
        global::Build.Text(canvas.transform, "FPS", "FPS: 0").gameObject.AddComponent<FPS>();

        // Every field set below refers to a component that the helpers above returned, so each of
        // those helpers must run before this point.
        var level = global::Build.Obj("LevelController").AddComponent<LevelController>();
        level.infoBar = infoBar;
        level.lowBar = lowBar;
        level.winPanel = winPanel;
        level.defeatPanel = defeatPanel;
        level.dialogController = dialog;
        level.levelPanel = levelPanel;
        level.notification = notification;
        level.mapReader = mapReader;
    }

    static SpriteRenderer TilePrefab(string name, string sprite)
    {
        // The result is a prefab holding only a SpriteRenderer with the named sprite; the path
        // components receive the renderer, not the GameObject.
        var renderer = global::Build.Prefab(name).AddComponent<SpriteRenderer>();
        renderer.sprite = global::Build.Sprite(sprite);
        return renderer;
    }

    /// <summary>
    /// One pool per ParticleType in the enum's order; blood and katana hits are one-off clones.
    /// </summary>
    static void Particles()
    {
        // The bomb burst has its own builder; the other effects come either from MainPrefabs.Pool
        // or, for blood and katana hits, from MainPrefabs.Particle.
        var spawner = global::Build.Obj("ParticleSpawner").AddComponent<ParticleSpawner>();
        spawner.bombBurst = MainPrefabs.BombBurst();
        spawner.ninjaHiding = MainPrefabs.Pool("NinjaHiding", 1);
        spawner.mistCloud = MainPrefabs.Pool("MistCloud", 2);
        spawner.pickupHeart = MainPrefabs.Pool("PickupHeart", 1);
        spawner.pickupMoney = MainPrefabs.Pool("PickupMoney", 1);
        // Only the glow pool passes the third argument as true.
        spawner.playerGlow = MainPrefabs.Pool("PlayerGlow", 1, true);
        spawner.playerMoveDown = MainPrefabs.Pool("PlayerMoveDown", 1);
        spawner.playerMoveUp = MainPrefabs.Pool("PlayerMoveUp", 1);
        spawner.playerMoveLeft = MainPrefabs.Pool("PlayerMoveLeft", 1);
        spawner.playerMoveRight = MainPrefabs.Pool("PlayerMoveRight", 1);
        // Each of these fields holds two variants, so a spawner can choose between them.
        spawner.enemyBlood = new[] { MainPrefabs.Particle("Blood1", 0.5f), MainPrefabs.Particle("Blood2", 0.5f) };
        spawner.katanaHit = new[] { MainPrefabs.Particle("KatanaHit1", 0.3f), MainPrefabs.Particle("KatanaHit2", 0.3f) };
    }

    static MapReader Map()
    {
        // One shuriken prefab is built and passed to the player prefab.
        var shuriken = MainPrefabs.Shuriken();
        // The horizontal zombie is held in a local because the same instance is also the source of
        // the zombie box's Enemy below.
        var zombie = MainPrefabs.Zombie("ZombieHorizontal", Direction.RIGHT);
        // The keys pair names with prefabs; ParseData turns this dictionary into the reader's
        // parse data, so a key changed here has to match the name the map uses.
        var prefabs = new Dictionary<string, GameObject>
        {
            { "Wall", MainPrefabs.Wall() },
            { "Crate", MainPrefabs.Crate() },
            { "Crystal", MainPrefabs.Crystal() },
            { "Player", MainPrefabs.Player(shuriken) },
            { "ZombieHorizontal", zombie },
            { "ZombieVertical", MainPrefabs.Zombie("ZombieVertical", Direction.UP) },
            { "ItemHeart", MainPrefabs.Item("ItemHeart", PickableType.Heart, "heart") },
            { "ItemChest", MainPrefabs.Item("ItemChest", PickableType.Chest, "chest") },
            { "ItemRope", MainPrefabs.Item("ItemRope", PickableType.Rope, "rope") },
            { "ItemShuriken", MainPrefabs.Item("ItemShuriken", PickableType.Shuriken, "shuriken") },
            { "ItemKatana", MainPrefabs.Item("ItemKatana", PickableType.Katana, "katana") },
            { "ItemBomb", MainPrefabs.Item("ItemBomb", PickableType.Bomb, "bomb") },
            { "Soul", MainPrefabs.Soul() },
        };

        var mapReader = global::Build.Obj("Map").AddComponent<MapReader>();
        mapReader.parseData = MainPrefabs.ParseData(prefabs);
        mapReader.areaPrefab = MainPrefabs.Area();
        // The box gets the Enemy component of the horizontal zombie prefab, not a separate zombie.
        mapReader.zombieboxPrefab = MainPrefabs.ZombieBox(zombie.GetComponent<Enemy>());
        return mapReader;
    }

    /// <summary>
    /// Left, right, top, bottom; Borders places and sizes them at Start, once the map is read.
    /// </summary>
    static void Borders()
    {
        var borders = global::Build.Obj("Borders");
        foreach (var name in new[] { "Left", "Right", "Top", "Bottom" })
        {
            var border = global::Build.Obj(name, borders.transform);
            // Each border is parked far outside the map at (-100, -100) and keeps a default
            // BoxCollider2D until Borders moves and sizes it.
            border.transform.position = new Vector3(-100f, -100f, 0f);
            border.tag = "MapBorder";
            border.AddComponent<BoxCollider2D>();
        }
        // The Borders component is added after its four children, so all four already exist when
        // it runs.
        borders.AddComponent<Borders>();
    }

    static InfoBar InfoBar(Transform canvas)
    {
        var bar = global::Build.Ui("InfoBar", canvas);
        var money = global::Build.Ui("Money", bar.transform);
        global::Build.Image(money.transform, "Icon", "coin");
        global::Build.Text(money.transform, "Value", "0");
        var lives = global::Build.Ui("Lives", bar.transform);
        global::Build.Image(lives.transform, "Icon", "heart");
        global::Build.Text(lives.transform, "Value", "0");
        var infoBar = bar.AddComponent<InfoBar>();
        // The coin fly point is the Money group's transform, so flying coins aim at the money
        // counter.
        infoBar.coinFlyPoint = money.transform as RectTransform;
        return infoBar;
    }

    /// <summary>
    /// Four slots in ItemType order; each is its own button.
    /// </summary>
    static LowBar LowBar(Transform canvas)
    {
        var bar = global::Build.Ui("LowBar", canvas);
        var lowBar = bar.AddComponent<LowBar>();
        foreach (var item in new[] { "Rope", "Shuriken", "Katana", "Bomb" })
        {
            var go = global::Build.Ui(item + "Slot", bar.transform);
            // Each slot's background starts with the plain slot sprite; the Slot component swaps
            // in the filled, selected and amount sprites.
            go.AddComponent<Image>().sprite = global::Build.Sprite("slot");
            var slot = go.AddComponent<Slot>();
            // The lower-cased item name picks the sprites, for example "Rope" gives "rope" when
            // filled and "rope-empty" for the child image.
            slot.filledSprite = global::Build.Sprite(item.ToLower());
            slot.selectedSprite = global::Build.Sprite("slot-selected");
            slot.amountSprite = global::Build.Sprite("amount");
            global::Build.Image(go.transform, "Item", item.ToLower() + "-empty");
            var amount = global::Build.Image(go.transform, "Amount", "amount-empty");
            global::Build.Text(amount.transform, "Text", "x0");
            // Pressing a slot's button calls OnTouch on that slot's own Slot component.
            global::Build.Wire(go.AddComponent<Button>(), slot, "OnTouch");
        }
        return lowBar;
    }

    /// <summary>
    /// A panel that SmoothShow fades: the root holds the scripts, child 0 the faded content.
    /// </summary>
    static GameObject Panel(Transform canvas, string name, out Transform content)
    {
        var panel = global::Build.Ui(name, canvas);
        // With visible false, Fading gives the content a CanvasGroup with alpha 0 and leaves it
        // inactive.
        content = MenuParts.Fading(panel, "Content", false);
        return panel;
    }

    static WinPanel WinPanel(Transform canvas)
    {
        // The content is active but transparent until shown: the win fills its cells and stars
        // before SmoothShow fades it in, and hidden children are not searched.
        var panel = Panel(canvas, "WinPanel", out var content);
        content.gameObject.SetActive(true);
        var winPanel = panel.AddComponent<WinPanel>();
        global::Build.Text(content, "Title", "VICTORY");

        // Cells is the parent of the two WinCells, which are named MoneyCell and ZombieCell.
        winPanel.cells = global::Build.Ui("Cells", content);
        foreach (var name in new[] { "MoneyCell", "ZombieCell" })
        {
            var cell = global::Build.Ui(name, winPanel.cells.transform).AddComponent<WinCell>();
            // Every cell starts on "stars-0"; filledStars lists the three filled sprites in order,
            // "stars-1" to "stars-3".
            cell.starsImage = global::Build.Image(cell.transform, "Stars", "stars-0");
            cell.valueText = global::Build.Text(cell.transform, "Value", "0");
            cell.filledStars = new[] { global::Build.Sprite("stars-1"), global::Build.Sprite("stars-2"), global::Build.Sprite("stars-3") };
        }

        winPanel.stars = global::Build.Ui("Stars", content);
        winPanel.stars.AddComponent<Image>().sprite = global::Build.Sprite("stars-back");
        // The loop runs with i from 1 to 3, making the empty images Star1, Star2 and Star3 in
        // front of the back image.
        for (int i = 1; i <= 3; i++)
            global::Build.Image(winPanel.stars.transform, "Star" + i, "star-empty");
        winPanel.starsImages = new[] { global::Build.Sprite("star-1"), global::Build.Sprite("star-2"), global::Build.Sprite("star-3") };

        // Handlers are wired by method name as a string, so renaming a method in WinPanel needs
        // the same change here.
        global::Build.Button(content, "Next", winPanel, "OnNextClick");
        global::Build.Button(content, "Restart", winPanel, "OnRestartClick");
        global::Build.Button(content, "Menu", winPanel, "OnMenuClick");
        global::Build.Button(content, "Info", winPanel, "OnInfoClick");
        return winPanel;
    }

    static DefeatPanel DefeatPanel(Transform canvas)
    {
        var panel = Panel(canvas, "DefeatPanel", out var content);
        var defeatPanel = panel.AddComponent<DefeatPanel>();
        // The image starts without a sprite; spritesByType holds the death sprite, then the
        // crystal sprite.
        defeatPanel.image = global::Build.Image(content, "Image", null);
        defeatPanel.text = global::Build.Text(content, "Text", "");
        defeatPanel.spritesByType = new[] { global::Build.Sprite("defeat-death"), global::Build.Sprite("defeat-crystal") };
        global::Build.Button(content, "Restart", defeatPanel, "OnRestartClick");
        global::Build.Button(content, "Menu", defeatPanel, "OnMenuClick");
        global::Build.Button(content, "Info", defeatPanel, "OnInfoClick");
        return defeatPanel;
    }

    /// <summary>
    /// Starts inactive; the level controller shows it for the intro.
    /// </summary>
    static DialogController Dialog(Transform canvas)
    {
        // Unlike the fading panels, the dialog has no SmoothShow, so showing it means activating
        // the whole object.
        var go = global::Build.Ui("Dialog", canvas);
        var dialog = go.AddComponent<DialogController>();
        dialog.label = global::Build.Text(go.transform, "Label", "");
        var left = global::Build.Ui("LeftCell", go.transform);
        dialog.avatarLeft = global::Build.Image(left.transform, "Avatar", null);
        var right = global::Build.Ui("RightCell", go.transform);
        dialog.avatarRight = global::Build.Image(right.transform, "Avatar", null);
        global::Build.Button(go.transform, "Next", dialog, "OnNextClicked");
        global::Build.Button(go.transform, "Skip", dialog, "OnSkipClicked");
        go.SetActive(false);
        return dialog;
    }

    static LevelPanel LevelPanel(Transform canvas)
    {
        var go = global::Build.Ui("LevelPanel", canvas);
        var stripe = global::Build.Image(go.transform, "Stripe", "stripe");
        ((RectTransform)stripe.transform).sizeDelta = new Vector2(800f, 120f);
        var label = global::Build.Text(go.transform, "Label", "");
        ((RectTransform)label.transform).sizeDelta = new Vector2(800f, 120f);
        var levelPanel = go.AddComponent<LevelPanel>();
        go.SetActive(false);
        return levelPanel;
    }

    static Notification Notification(Transform canvas)
    {
        var panel = Panel(canvas, "Notification", out var content);
        var notification = panel.AddComponent<Notification>();
        // This message is fixed here as plain text, with no localization term.
        global::Build.Text(content, "Text", "This level is already won: tools found in it stay here.");
        notification.toggle = global::Build.Ui("DontShowAgain", content).AddComponent<Toggle>();
        global::Build.Button(content, "Accept", notification, "OnAcceptClick");
        // Here the root is deactivated as well as the content, so the notification stays fully
        // hidden until it is activated.
        panel.SetActive(false);
        return notification;
    }

    static void PausePanel(Transform canvas)
    {
        var panel = Panel(canvas, "PausePanel", out var content);
        var pausePanel = panel.AddComponent<PausePanel>();
        // The pause button is a child of the canvas rather than the faded content, so it stays
        // visible while the pause content is hidden.
        global::Build.Button(canvas, "PauseButton", pausePanel, "OnPauseClick");
        global::Build.Text(content, "Title", "PAUSE");
        global::Build.Button(content, "Resume", pausePanel, "OnResumeClick");
        global::Build.Button(content, "Restart", pausePanel, "OnRestartClick");
        global::Build.Button(content, "Quit", pausePanel, "OnQuitClick");
        // The Goals button goes through PausePanel; the goals panel built in Build is a separate
        // object on the canvas.
        global::Build.Button(content, "Goals", pausePanel, "OnGoalsClick");
    }
}
