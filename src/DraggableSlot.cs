/*
 * UI slot that shows an item count and forwards each drag-and-drop event to a listener, passing
 * itself so the listener can read its item type and side. A positive count shows the bright
 * sprites, and any other count shows the sprites captured at initialization. That capture runs
 * lazily and only once, so SetAmount still has the dull sprites even when it is called before
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DraggableSlot : MonoBehaviour,
IBeginDragHandler, IEndDragHandler, IDragHandler, IDropHandler
{
    public Text amount;
    public Image image;
    public Image circleImage;
    public Sprite brightSprite;
    public Sprite brightCircle;

    public ItemType itemType;
    public DNDType dndType;

    private IDraggableSlotListener listener;

    private Sprite dullSprite;
    private Sprite dullCircle;
    /// <summary>
    /// Guards against a second capture, which would record a bright sprite as the dull one.
    /// </summary>
    private bool initialized;

    void Awake()
    {
        Initialize();
    }

    private void Initialize()
    {
        if (initialized)
            return;
        initialized = true;

        if (image != null)
            dullSprite = image.sprite;

        if (circleImage != null)
            dullCircle = circleImage.sprite;
    }

    public void SetAmount(int amount)
    {
        Initialize();

        if (amount > 0)
        {
            image.sprite = brightSprite;
            circleImage.sprite = brightCircle;
        }
        else
        {
            image.sprite = dullSprite;
            circleImage.sprite = dullCircle;
        }
        this.amount.text = amount.ToString();
    }

    /// <summary>
    /// Must run before any drag event arrives, because the handlers call the listener directly.
    /// </summary>
    public void SetListener(IDraggableSlotListener listener, ItemType itemType, DNDType dragToType)
    {
        this.listener = listener;

        dndType = dragToType;
        this.itemType = itemType;
    }

    public Sprite ItemSprite { get { return brightSprite; } }

    #region DnD

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        listener.OnBeginDrag(this);
    }

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        listener.OnDrag(this);
    }

    void IEndDragHandler.OnEndDrag(PointerEventData eventData)
    {
        listener.OnEndDrag(this);
    }

    void IDropHandler.OnDrop(PointerEventData eventData)
    {
        listener.OnDrop(this);
    }

    #endregion
}
