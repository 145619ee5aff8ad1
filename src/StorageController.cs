/*
 * Tracks how many of each of four item kinds sit in stock and how many are in the inventory being
 * packed, and answers StoragePanel's drag-and-drop questions. ResetToStorage copies stock from
 * persistent storage and zeroes both the inventory and the saved per-level array. Each move then
 * shifts one unit between the two sides, updates both slots, and writes the inventory count into
 * that saved array, which Levels later subtracts from stock.
 */
using System;
using UnityEngine;

public class StorageController : Singleton<StorageController>, IStoragePanelDelegate
{
    public StoragePanel storagePanel;

    public const string itemsStorageKey = "itemsStorageKey";

    private int[] storageAmounts;
    private int[] inventoryAmounts;

    protected override void Awake()
    {
        base.Awake();

        storageAmounts = new int[4];
        inventoryAmounts = new int[4];
    }

	private void Start()
	{
        storagePanel.parentDelegate = this;
    }

    public void ResetToStorage()
    {
        PersistentStorage persistentStorage = GameManager.PersistentStorage;

        for (int i = 0; i < 4; i++)
        {
            inventoryAmounts[i] = 0;
            storageAmounts[i] = persistentStorage.storageItemsAmounts[i];
        }

        persistentStorage.SetItem(itemsStorageKey, new int[] { 0, 0, 0, 0 });

        storagePanel.SetItemsStorageAmounts(storageAmounts);
    }

    bool IStoragePanelDelegate.CanDragFrom(ItemType itemType, DNDType dndType)
    {
        if (dndType == DNDType.Storage)
            return storageAmounts[(int)itemType] > 0;
        if (dndType == DNDType.Inventory)
            return inventoryAmounts[(int)itemType] > 0;
        // Any other DNDType value throws.
        throw new Exception();
    }

    bool IStoragePanelDelegate.CanDropTo(ItemType slotItemType, ItemType itemItemType, DNDType slotDndType, DNDType itemDndType)
    {
        // A drop counts only on a slot of the same item on the opposite side; for example, storage
        // to storage is ignored.
        return slotItemType == itemItemType && slotDndType != itemDndType;
    }

    void IStoragePanelDelegate.ItemMoved(ItemType itemType, DNDType dndFrom, DNDType dndTo)
    {
        int index = (int)itemType;
        if (dndFrom == DNDType.Storage && dndTo == DNDType.Inventory)
        {
            storageAmounts[index]--;
            inventoryAmounts[index]++;
        }
        if (dndFrom == DNDType.Inventory && dndTo == DNDType.Storage)
        {
            inventoryAmounts[index]--;
            storageAmounts[index]++;
        }

        storagePanel.SetItemAmount(itemType, DNDType.Storage, storageAmounts[index]);
        storagePanel.SetItemAmount(itemType, DNDType.Inventory, inventoryAmounts[index]);

        GameManager.PersistentStorage.GetItem<int[]>(itemsStorageKey)[index] = inventoryAmounts[index];
    }
}
