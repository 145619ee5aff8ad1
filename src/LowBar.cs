/*
 * Holds the item slots and keeps at most one of them selected, reporting each change of selection
 * through OnItemSelected as an ItemType. The order of the slots under this object gives each slot
 * its ItemType index, used both to set amounts and to report selection. The bar also slides itself
 * out of view when the level ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LowBar : MonoBehaviour, ISlotListener
{
    private List<Slot> slots;
    public event LowBarItemSelected OnItemSelected;
    private Slot _selectedSlot;

    private void Awake()
    {
        slots = new List<Slot>(GetComponentsInChildren<Slot>());
        foreach (Slot slot in slots)
        {
            slot.listener = this;
        }

        // _selectedSlot already starts null, so this raises nothing.
        SelectedSlot = null;
    }

    public void SetItem(ItemType itemType, int amount)
    {
        slots[((int)itemType)].SetAmount(amount);
    }

    public void DeselectAll()
    {
        if (SelectedSlot != null)
        {
            SelectedSlot.Selected = false;
        }
    }

    void ISlotListener.OnSlotSelected(Slot slot)
    {
        SelectedSlot = slot;
        foreach (Slot s in slots)
        {
            if (s != slot)
            {
                s.Selected = false;
            }
        }
    }

    void ISlotListener.OnSlotDeselected(Slot slot)
    {
        // Fires for the old slot too when another was just chosen; that choice stays.
        if (SelectedSlot == slot)
        {
            SelectedSlot = null;
        }
    }

    private Slot SelectedSlot
    {
        get
        {
            return _selectedSlot;
        }
        set
        {
            if (_selectedSlot == value)
            {
                return;
            }
            _selectedSlot = value;
            if (OnItemSelected != null)
            {
                // IndexOf on a null slot gives -1, so clearing the selection reports (ItemType)-1.
                OnItemSelected((ItemType)slots.IndexOf(_selectedSlot));
            }
        }
    }

    public void Hide()
    {
        StartCoroutine(HideCoroutine());
    }

    private IEnumerator HideCoroutine()
    {
        RectTransform rectTransform = transform as RectTransform;
        float speed = 2f;
        Vector2 pivot = rectTransform.pivot;
        // Raises the pivot by 2 per real second until it passes 1, using unscaled time because Win
        // and Defeat pause the game before calling Hide.
        while (rectTransform.pivot.y <= 1f)
        {
            pivot.Set(pivot.x, pivot.y += (Time.unscaledDeltaTime * speed));
            rectTransform.pivot = pivot;
            yield return null;
        }
    }

}
