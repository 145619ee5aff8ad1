/*
 * Turns mouse drags and arrow keys into one of four swipe directions and raises OnSwipe, unless a
 * lock channel is set. A mouse press records a start point, and the release compares the end point
 * with it; arrow keys skip the drag step. Other components set and clear locks per channel through
 * LockInput, so input stays blocked until each channel has been released.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class InputController : Singleton<InputController>
{
    private Vector2 startSwipePosition;
    private bool drag;
    /// <summary>
    /// One flag per lock channel, indexed by the LockChannel value and sized for four channels.
    /// </summary>
    private List<bool> inputLocks;
    public event InputSwipe OnSwipe;

    protected override void Awake()
    {
        base.Awake();
        inputLocks = new List<bool> { false, false, false, false };
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F11) || Input.GetKeyDown(KeyCode.F12))
        {
            // F11 and F12 restart the level as not won, so Inventory skips the storage correction
            // it applies after a win.
            ReloadLevel();
        }
        if (Input.GetMouseButtonDown(0))
        {
            // -1 is the mouse pointer id for EventSystem, so a press that starts over UI never
            // begins a drag.
            ClickDown(Input.mousePosition, -1);
        }

        if (Input.GetMouseButtonUp(0))
        {
            ClickUp(Input.mousePosition);
        }
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            Swipe(Direction.UP);
        }
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            Swipe(Direction.DOWN);
        }
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            Swipe(Direction.RIGHT);
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            Swipe(Direction.LEFT);
        }
    }

    void ClickDown(Vector2 position, int pointer)
    {
        if (EventSystem.current.IsPointerOverGameObject(pointer))
        {
            return;
        }

        startSwipePosition = position;
        drag = true;
    }

    void ClickUp(Vector2 position)
    {
        if (drag)
        {
            Vector2 endSwipePosition = position;
            Vector2 delta = endSwipePosition - startSwipePosition;
            // The larger axis wins, and a tie goes to horizontal because it is tested first: a
            // delta of (5, 3) gives RIGHT, (-1, 4) gives UP, and a zero delta raises nothing.
            if ((delta.x > 0) && (delta.x >= Mathf.Abs(delta.y)))
            {
                Swipe(Direction.RIGHT);
            }
            else if ((delta.x < 0) && (delta.x <= -Mathf.Abs(delta.y)))
            {
                Swipe(Direction.LEFT);
            }
            else if ((delta.y > 0) && (delta.y >= Mathf.Abs(delta.x)))
            {
                Swipe(Direction.UP);
            }
            else if ((delta.y < 0) && (delta.y <= -Mathf.Abs(delta.y)))
            {
                Swipe(Direction.DOWN);
            }
            drag = false;
        }
    }

    void Swipe(Direction direction)
    {
        if (InputLocked)
        {
            return;
        }

        if (OnSwipe != null)
        {
            OnSwipe(direction);
        }
    }

    public void LockInput(LockChannel lockChannel, bool value = true)
    {
        inputLocks[((int)lockChannel)] = value;
    }

    public bool InputLocked
    {
        get
        {
            // True as soon as any one channel is locked.
            return !inputLocks.TrueForAll(x => x == false);
        }
    }

    private void ReloadLevel()
    {
        Singleton<LevelController>.Instance.RestartLevel(false);
    }
}
