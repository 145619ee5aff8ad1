/*
 * Serializable direction with NONE first, so an unset field defaults to no direction.
 */
using System;

[Serializable]
public enum Direction
{
    NONE,
    RIGHT,
    LEFT,
    UP,
    DOWN
}
