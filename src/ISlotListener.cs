/// <summary>
/// Notified when a Slot becomes selected or deselected.
/// </summary>
public interface ISlotListener
{
    void OnSlotSelected(Slot slot);
    void OnSlotDeselected(Slot slot);
}
