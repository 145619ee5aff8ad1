/*
 * Asset holding an array of terrain parse descriptions.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TerrainParseData", menuName = "Internal/TerrainParseData", order = 3)]
public class TerrainParseData : ScriptableObject {
    public ParseDesc[] descriptions;
}
