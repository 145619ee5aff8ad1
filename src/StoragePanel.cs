/*
 * Drag-and-drop UI for moving items between a storage row and an inventory row, with every
 * decision delegated to parentDelegate. Slot i in each row is bound to item type i. A permitted
 * drag copies the slot's item and side into a floating dragItem that follows the mouse. A drop on
 * another slot asks the delegate whether it fits and reports the move, and ending the drag hides
 * dragItem and marks it None.
 */
using UnityEngine;

public class StoragePanel : MonoBehaviour, IDraggableSlotListener
{
    public DraggableSlot[] storageSlots;
    public DraggableSlot[] inventorySlots;
    public DraggableSlot dragItem;

    public IStoragePanelDelegate parentDelegate;

	private void Awake()
	{
        for (int i = 0; i < storageSlots.Length; i++)
        {
            storageSlots[i].SetListener(this, (ItemType)i, DNDType.Storage);
        }

        for (int i = 0; i < inventorySlots.Length; i++)
        {
            inventorySlots[i].SetListener(this, (ItemType)i, DNDType.Inventory);
        }

        // None marks that no drag is in progress; OnDrop checks it so that drops after a refused
        // drag do nothing.
        dragItem.itemType = ItemType.None;
	}

	public void SetItemsStorageAmounts(int[] amounts)
	{
        for (int i = 0; i < storageSlots.Length; i++)
        {
            storageSlots[i].SetAmount(amounts[i]);
            // The inventory starts empty whenever stock is reset, and inventorySlots must be at
            // least as long as storageSlots.
            inventorySlots[i].SetAmount(0);
        }
	}

    public void SetItemAmount(ItemType itemType, DNDType dndType, int amount)
    {
        if (dndType == DNDType.Storage)
        {
            storageSlots[(int)itemType].SetAmount(amount);
        }
        if (dndType == DNDType.Inventory)
        {
            inventorySlots[(int)itemType].SetAmount(amount);
        }
    }

    #region IDraggableSlotListener

    void IDraggableSlotListener.OnBeginDrag(DraggableSlot slot)
    {
        if (parentDelegate.CanDragFrom(slot.itemType, slot.dndType))
        {
            dragItem.itemType = slot.itemType;
            dragItem.dndType = slot.dndType;
            dragItem.gameObject.SetActive(true);
            dragItem.image.sprite = slot.ItemSprite;
            dragItem.transform.position = Input.mousePosition;
        }
    }

    void IDraggableSlotListener.OnEndDrag(DraggableSlot slot)
    {
        dragItem.gameObject.SetActive(false);
        dragItem.itemType = ItemType.None;
    }

    void IDraggableSlotListener.OnDrag(DraggableSlot slot)
    {
        dragItem.transform.position = Input.mousePosition;
    }

    void IDraggableSlotListener.OnDrop(DraggableSlot slot)
    {
        if (dragItem.itemType == ItemType.None)
            return;

        if (parentDelegate.CanDropTo(slot.itemType, dragItem.itemType, slot.dndType, dragItem.dndType))
        {
            parentDelegate.ItemMoved(dragItem.itemType, dragItem.dndType, slot.dndType);
        }
    }

	#endregion
}
