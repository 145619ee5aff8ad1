/// <summary>
/// Receives begin, ongoing, end and drop events for a DraggableSlot being dragged.
/// </summary>
public interface IDraggableSlotListener
{
    void OnBeginDrag(DraggableSlot slot);
    void OnEndDrag(DraggableSlot slot);
    void OnDrag(DraggableSlot slot);
    void OnDrop(DraggableSlot slot);
}
