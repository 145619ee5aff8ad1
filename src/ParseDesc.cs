/*
 * Serializable spawn description: a spawnable component, a game object, a variation number and
 * whether the map is its parent.
 */
using UnityEngine;

[System.Serializable]
public struct ParseDesc
{
    public MonoBehaviour spawnable;
    public GameObject gameObject;
    public int variation;
    public bool mapIsParent;
}
