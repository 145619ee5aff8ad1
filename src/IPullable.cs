/*
 * Contract for objects pulled from a knot position in a direction, exposing their position and
 * destroyed state.
 */
using UnityEngine;

public interface IPullable
{
    void StartPull(Vector2 knotPosition, Direction pullDirection);
    void StopPull();
    Vector2 Position { get; set; }
    bool IsDestroyed();
}
