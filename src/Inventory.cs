/*
 * Tracks four item counts in two parts and shows their sum in the low bar: items picked up during
 * the level, and items brought from persistent storage. Start loads the stored amounts and
 * subscribes to the bar's selection and to the level's events. The level events then settle
 * storage on win, restart and moving to the next level. Removing an item spends picked-up ones
 * first, then storage ones.
 */
using System;
using UnityEngine;

public class Inventory : Singleton<Inventory>
{
    /// <summary>
    /// Items picked up in this level, indexed by ItemType value.
    /// </summary>
    private int[] items = new int[4];
    /// <summary>
    /// Storage amounts as loaded at Start, used to restore them on restart; curStorageItems falls
    /// as storage items are spent.
    /// </summary>
    private int[] startStorageItems = new int[4];
    private int[] curStorageItems = new int[4];
    public LowBar lowBarUI;

    public ItemType SelectedItem
    {
        get;
        private set;
    }

    protected override void Awake()
    {
        base.Awake();
        SelectedItem = ItemType.None;
    }

    private void Start()
    {
        PersistentStorage ps = GameManager.PersistentStorage;
        int[] a = ps.GetItem<int[]>("itemsStorageKey", new int[4], true);
        Array.Copy(a, startStorageItems, 4);
        Array.Copy(a, curStorageItems, 4);
        for (int i = 0; i < 4; i++)
        {
            a[i] = 0;
            UpdateLowBar((ItemType)i);
        }

        lowBarUI.OnItemSelected += OnItemSelected;
        Singleton<LevelController>.Instance.LevelEvent += OnLevelEvent;
    }

    private void OnDestroy()
    {
        if (lowBarUI != null)
        {
            lowBarUI.OnItemSelected -= OnItemSelected;
        }
        if (Singleton<LevelController>.Instance != null)
        {
            Singleton<LevelController>.Instance.LevelEvent -= OnLevelEvent;
        }
    }

    private void OnLevelEvent(LevelEventType eventType, object data)
    {
        PersistentStorage ps = GameManager.PersistentStorage;
        switch (eventType)
        {
            case LevelEventType.OnTurnEnded:
                DeselectAll();
                break;
            case LevelEventType.OnBeforeWin:
                // Storage items left unused go back to storage; items picked up are added only on
                // the level's first win.
                ps.AppendToStorageItems(curStorageItems);
                if (!ps.IsWon(ps.LevelIndex))
                {
                    ps.AppendToStorageItems(items);
                }
                break;
            case LevelEventType.OnBeforeRestart:
                // After a win, OnBeforeWin has already appended the unused storage items, so they
                // are taken back out before the replay.
                if ((bool)data)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        ps.storageItemsAmounts[i] -= curStorageItems[i];
                    }
                }
                // Restores the per-level storage array to its Start values, copying into the array
                // that GetItem returns for that key.
                Array.Copy(startStorageItems, ps.GetItem<int[]>("itemsStorageKey"), 4);
                break;
            case LevelEventType.OnBeforeNext:
                for (int i = 0; i < 4; i++)
                {
                    // Undoes the OnBeforeWin append; the storage items that remain are carried
                    // into the next level through the key's array below.
                    ps.storageItemsAmounts[i] -= curStorageItems[i];
                }
                Array.Copy(curStorageItems, ps.GetItem<int[]>("itemsStorageKey"), 4);
                break;
        }
    }

    public void DeselectAll()
    {
        lowBarUI.DeselectAll();
    }

    public void OnItemSelected(ItemType itemType)
    {
        // Set before the switch so that handlers see the new selection; a cleared bar selection
        // arrives as (ItemType)-1, because LowBar passes the index of a null slot.
        SelectedItem = itemType;
        switch (itemType)
        {
            case ItemType.None:
                Singleton<AbilityPath>.Instance.Stop();
                Singleton<ParticleSpawner>.Instance.Stop(ParticleType.PlayerGlow);
                break;
            case ItemType.Bomb:
                // The bomb goes off as soon as it is selected rather than waiting for a target;
                // the coroutine runs on this component.
                StartCoroutine(Singleton<UnitsController>.Instance.player.BombBurst());
                break;
            default:
                Player player = Singleton<UnitsController>.Instance.player;
                CellAdress adress = player.curCell;
                Singleton<AbilityPath>.Instance.Highlight(adress, itemType);
                Singleton<ParticleSpawner>.Instance.Run(ParticleType.PlayerGlow, Utils.halfVector, player.transform);
                break;
        }
    }

    private void UpdateLowBar(ItemType itemType)
    {
        int ic = (int)itemType;
        // Example: 1 picked-up rope and 2 from storage show as x3.
        int total = items[ic] + curStorageItems[ic];
        lowBarUI.SetItem(itemType, total);
    }

    public void SetItem(ItemType itemType, int amount)
    {
        items[(int)itemType] = amount;
        UpdateLowBar(itemType);
    }

    public void AddItem(ItemType itemType)
    {
        items[(int)itemType]++;
        UpdateLowBar(itemType);
    }

    public void RemoveItem(ItemType itemType)
    {
        int ic = (int)itemType;
        // Picked-up items go first: with items at 1 and storage at 2, two removals leave items at
        // 0 and storage at 1.
        if (items[ic] > 0)
        {
            items[ic]--;
        }
        else
        {
            curStorageItems[ic]--;
        }
        UpdateLowBar(itemType);
    }

    public int ItemsCount(ItemType itemType)
    {
        int ic = (int)itemType;
        return items[ic] + curStorageItems[ic];
    }
}
