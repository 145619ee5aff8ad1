/// <summary>
/// Drag-and-drop side a slot or item belongs to, storage or inventory.
/// </summary>
public enum DNDType
{
    Storage,
    Inventory,
}
