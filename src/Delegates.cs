/*
 * Delegate signatures shared across the game for swipes, item picks, level and storage events,
 * sensor hits, commands and checks.
 */
using UnityEngine;

public delegate void InputSwipe(Direction direction);

public delegate void LowBarItemSelected(ItemType itemType);

public delegate void OnEndLineEventDelegate(CellAdress adress);

public delegate void OnLevelEvent(LevelEventType eventType, object data);

/// <summary>
/// PersistentStorage invokes this with Heart or Money only after that value really changes.
/// </summary>
public delegate void PSListener(PSEType eventType);

public delegate void SensorTriggered(Collider2D collision);

public delegate void SimpleCommand();

public delegate bool TriggerCheck();
