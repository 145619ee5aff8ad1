/// <summary>
/// Lets a storage panel ask whether an item may be dragged from or dropped onto a slot, and report
/// finished moves between storage and inventory.
/// </summary>
public interface IStoragePanelDelegate
{
    bool CanDragFrom(ItemType itemType, DNDType dndType);
    bool CanDropTo(ItemType slotItemType, ItemType itemItemType, DNDType slotDndType, DNDType itemDndType);
    void ItemMoved(ItemType itemType, DNDType dndFrom, DNDType dndTo);
}
