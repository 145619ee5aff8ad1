/*
 * Ability asset: display texts plus price and value arrays, with value indexed by ability level in
 * HeartTimer.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CharacterAbility", menuName = "Internal/CharacterAbility", order = 2)]
public class CharacterAbilityData : ScriptableObject {
    public string title;
    [TextArea]
    public string description;
    public string smallWord;

    public int[] price;
    public float[] value;
}
