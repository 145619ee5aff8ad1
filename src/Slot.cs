/*
 * One low-bar slot that shows an item amount and swaps sprites for its empty, filled and selected
 * states. Touching a slot that is not empty toggles its selection, and each selection change is
 * passed to the listener. Emptying a slot forces it to deselect. The empty-state sprites are taken
 * from the images as they are set up in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class Slot : MonoBehaviour
{
    public Sprite filledSprite;
    private Sprite itemEmptySprite;
    public Sprite selectedSprite;
    private Sprite slotEmptySprite;
    public Sprite amountSprite;
    private Sprite amountEmptySprite;
    private Image itemImage;
    private Image slotImage;
    private Image amountImage;
    private Text amountText;
    public ISlotListener listener;

    private bool _empty;
    private bool _selected;

    void Awake()
    {
        // Expects child 0 to hold the item image, and child 1 to hold the amount image with the
        // text as its first child.
        amountText = transform.GetChild(1).GetChild(0).GetComponent<Text>();
        amountImage = transform.GetChild(1).GetComponent<Image>();
        itemImage = transform.GetChild(0).GetComponent<Image>();
        slotImage = GetComponent<Image>();
        itemEmptySprite = itemImage.sprite;
        slotEmptySprite = slotImage.sprite;
        amountEmptySprite = amountImage.sprite;
        // _selected starts false, so this does nothing and needs no listener yet; Empty = true
        // does run, because _empty starts false.
        Selected = false;
        Empty = true;
    }

    public void SetAmount(int amount)
    {
        amountText.text = "x" + amount;
        // Spending the last item brings the count to 0, and the slot deselects itself, which
        // clears the bar's selection.
        Empty = amount == 0;
    }

    public void OnTouch()
    {
        if (Empty)
        {
            return;
        }
        Selected = !Selected;
    }

    private bool Empty
    {
        get
        {
            return _empty;
        }
        set
        {
            if (value == _empty)
            {
                return;
            }

            _empty = value;

            if (_empty)
            {
                amountImage.sprite = amountEmptySprite;
                itemImage.sprite = itemEmptySprite;
                Selected = false;
            }
            else
            {
                amountImage.sprite = amountSprite;
                itemImage.sprite = filledSprite;
            }
        }
    }

    public bool Selected
    {
        get
        {
            return _selected;
        }

        set
        {
            if (value == _selected)
            {
                return;
            }
            _selected = value;

            if (_selected)
            {
                // The listener is told before the sprite changes; a selection here makes LowBar
                // deselect each other slot.
                listener.OnSlotSelected(this);
            }
            else
            {
                listener.OnSlotDeselected(this);
            }
            slotImage.sprite = _selected ? selectedSprite : slotEmptySprite;
        }
    }
}
