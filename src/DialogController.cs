/*
 * Plays the stored dialog one replica at a time. StartWork shows the speaker's avatar on its side
 * and hides the other side. ShowReplica types the localized line letter by letter, and StartWork
 * then waits for a Next click. Clicks reach the coroutines only through flags set by the button
 * handlers, and Skip ends both the typing and the loop.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class DialogController : MonoBehaviour
{
    public const string storageDialogKey = "storageDialogKey";

    public Text label;
    public Image avatarLeft;
    public Image avatarRight;
    public float letterDelay = 0.02f;

    /// <summary>
    /// Set by OnNextClicked. During typing it completes the current line at once, and after typing
    /// it advances to the next replica; it is cleared after each use, so one click does one thing.
    /// </summary>
    private bool nextJustClicked;
    private bool skip;
    private GameObject cellLeft, cellRight;

    void Awake()
    {
        label.text = null;
        cellLeft = avatarLeft.transform.parent.gameObject;
        cellRight = avatarRight.transform.parent.gameObject;
        cellLeft.SetActive(false);
        cellRight.SetActive(false);
    }

    /// <summary>
    /// Read from storage on each access; insertDefaultValue false keeps a missing dialog from being
    /// created.
    /// </summary>
    DialogData DialogData => GameManager.PersistentStorage.GetItem<DialogData>(storageDialogKey, null, insertDefaultValue: false);

    public bool HasDialog => DialogData != null;

    public IEnumerator StartWork()
    {
        if (!HasDialog)
            yield break;

        foreach (var replica in DialogData.dialogItems)
        {
            if (skip) break;
            if (replica.avatarPosition == AvatarPosition.Left)
            {
                cellLeft.SetActive(true);
                avatarLeft.sprite = replica.avatar;
                cellRight.SetActive(false);
            }
            else
            {
                cellRight.SetActive(true);
                avatarRight.sprite = replica.avatar;
                cellLeft.SetActive(false);
            }
            yield return ShowReplica(I2.Loc.ScriptLocalization.Get(replica.replicaKey));
            // A click made during typing was consumed by ShowReplica, so a new click is needed
            // here to advance; skip passes at any time.
            yield return new WaitUntil(() => nextJustClicked || skip);
            nextJustClicked = false;
        }
    }

    IEnumerator ShowReplica(string textToShow)
    {
        label.text = textToShow;
        // Forces layout so that cachedTextGenerator holds the line breaks of the full text before
        // it is revealed piece by piece.
        Canvas.ForceUpdateCanvases();
        var lines = label.cachedTextGenerator.lines;
        var startIndices = new int[lines.Count];
        for (var i = 0; i < lines.Count; i++)
            startIndices[i] = lines[i].startCharIdx;
        var sb = new StringBuilder();
        for (var lineNumber = 1; lineNumber <= lines.Count; lineNumber++)
        {
            var firstIndex = lines[lineNumber - 1].startCharIdx;
            // A line ends two characters before the next line starts, which drops the break
            // character; the explicit "\n" appended after the line replaces it. Example: "ab cd"
            // wrapped at index 3 types 0..1 "ab", then "\n", then 3..4 "cd".
            var lastIndex = (lineNumber == lines.Count) ? textToShow.Length - 1 : lines[lineNumber].startCharIdx - 2;
            for (var letterIndex = firstIndex; letterIndex <= lastIndex; letterIndex++)
            {
                sb.Append(textToShow[letterIndex]);
                // The label is rewritten after every letter, so already typed lines keep the
                // wrapping computed for the full text.
                label.text = sb.ToString();
                if (skip) yield break;
                if (nextJustClicked)
                {
                    nextJustClicked = false;
                    label.text = textToShow;
                    yield break;
                }
                yield return new WaitForSecondsRealtime(letterDelay);
            }
            sb.Append("\n");
        }
    }

    public void OnNextClicked()
    {
        nextJustClicked = true;
    }

    public void OnSkipClicked()
    {
        skip = true;
    }
}
