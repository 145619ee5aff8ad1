/*
 * Builds the Levels scene under a new Canvas. A Levels component owns a grid of LevelCell objects,
 * each wired to Levels.OnLevelClick with the cell itself as the argument. It also gets the back
 * and character buttons. The status bar and the goals panel follow. The goals window holds a
 * StoragePanel with one storage slot and one inventory slot per tool, plus one hidden slot used
 * while dragging. A StorageController placed on the canvas is pointed at that panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Levels scene: the sheet of 12 level cells, the goals panel with the storage of tools, the
/// status bar, and the back and character buttons.
/// </summary>
public static class LevelsScene
{
    /// <summary>
    /// This order sets the slot order in both arrays and gives names such as Storage-Rope and
    /// Inventory-Rope.
    /// </summary>
    static readonly string[] itemNames = { "Rope", "Shuriken", "Katana", "Bomb" };

    public static void Build()
    {
        var canvas = global::Build.Ui("Canvas");
        canvas.AddComponent<Canvas>();

        var levels = global::Build.Ui("Levels", canvas.transform).AddComponent<Levels>();
        levels.levelsObject = global::Build.Ui("LevelsGrid", levels.transform);
        // Cells are named Level1 up to Level{LevelsPerSheet} and added to the grid in that order.
        for (int level = 1; level <= Levels.LevelsPerSheet; level++)
            BuildCell(levels, level);
        MenuParts.Button(levels.transform, "BackButton", levels, "OnBackClick", "BACK");
        MenuParts.Button(levels.transform, "CharacterButton", levels, "OnCharacterClick", "CHARACTER");

        MenuParts.StatusBar(canvas.transform);
        BuildGoals(canvas.transform);
    }

    static void BuildCell(Levels levels, int level)
    {
        var cellObject = global::Build.Ui("Level" + level, levels.levelsObject.transform);
        var cell = cellObject.AddComponent<LevelCell>();
        cell.backgroundImage = cellObject.AddComponent<Image>();
        cell.backgroundImage.sprite = global::Build.Sprite("level-locked");
        cell.button = cellObject.AddComponent<Button>();
        // Passing the cell as the argument lets "click Levels.OnLevelClick Level3" find this
        // button by the argument's name, and the handler receives the cell's component of its
        // parameter type.
        global::Build.Wire(cell.button, levels, "OnLevelClick", cell);

        cell.starsImage = global::Build.Image(cellObject.transform, "Stars", "star-0");
        cell.lockObject = global::Build.Image(cellObject.transform, "Lock", "lock").gameObject;
        cell.newObject = global::Build.Image(cellObject.transform, "New", "level-new").gameObject;
        cell.levelText = global::Build.Text(cellObject.transform, "Number", level.ToString());
        cell.levelText.gameObject.AddComponent<Outline>();

        // The index equals the star count, so 0 to 3 stars map to star-0 to star-3.
        cell.starsSprites = new Sprite[4];
        for (int stars = 0; stars < cell.starsSprites.Length; stars++)
            cell.starsSprites[stars] = global::Build.Sprite("star-" + stars);
        cell.lockedSprite = global::Build.Sprite("level-locked");
        cell.unlockedSprite = global::Build.Sprite("level-open");
        cell.newStarsSprite = global::Build.Sprite("stars-new");
        // Null when the level has no dialog file.
        cell.dialogData = Assets.Dialog(level);
    }

    /// <summary>
    /// The goals panel; its window (child 0, hidden by GoalsPanel.Start) also holds the storage
    /// panel where tools are taken for the level.
    /// </summary>
    static void BuildGoals(Transform canvas)
    {
        MenuParts.GoalsPanel(canvas, "Panel", out var window);

        var panel = global::Build.Ui("StoragePanel", window).AddComponent<StoragePanel>();
        panel.storageSlots = new DraggableSlot[itemNames.Length];
        panel.inventorySlots = new DraggableSlot[itemNames.Length];
        // All storage slots come first in the panel, then all inventory slots.
        for (int i = 0; i < itemNames.Length; i++)
            panel.storageSlots[i] = Slot(panel.transform, "Storage-", itemNames[i]);
        for (int i = 0; i < itemNames.Length; i++)
            panel.inventorySlots[i] = Slot(panel.transform, "Inventory-", itemNames[i]);

        // Carried under the pointer while dragging; shown only then.
        panel.dragItem = global::Build.Ui("DragItem", panel.transform).AddComponent<DraggableSlot>();
        // The dragged slot's image starts with no sprite.
        panel.dragItem.image = global::Build.Image(panel.dragItem.transform, "Image", null);
        panel.dragItem.gameObject.SetActive(false);

        // A plain object rather than a UI object, since it only holds the reference to the panel.
        var controller = global::Build.Obj("StorageController", canvas).AddComponent<StorageController>();
        controller.storagePanel = panel;
    }

    static DraggableSlot Slot(Transform parent, string side, string item)
    {
        var slot = global::Build.Ui(side + item, parent).AddComponent<DraggableSlot>();
        // A tool's sprite names come from its lowercase name: "Katana" uses katana-dull until it
        // turns bright with katana.
        string sprite = item.ToLowerInvariant();
        slot.circleImage = global::Build.Image(slot.transform, "Circle", "circle-dull");
        slot.image = global::Build.Image(slot.transform, "Image", sprite + "-dull");
        slot.amount = global::Build.Text(slot.transform, "Amount", "0");
        slot.brightSprite = global::Build.Sprite(sprite);
        slot.brightCircle = global::Build.Sprite("circle-bright");
        return slot;
    }
}
