/*
 * Asset holding a level's dialog items, which Levels saves before play.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DialogueData", menuName = "Internal/DialogueData", order = 1)]
public class DialogData : ScriptableObject {
    public DialogItem[] dialogItems;
}
