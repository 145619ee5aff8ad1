/*
 * Once MapReader has set the map size, Start places and scales four child collision borders around
 * the width-by-height cell area.
 */
using UnityEngine;

public class Borders : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        int width = Singleton<MapReader>.Instance.mapWidth;
        int height = Singleton<MapReader>.Instance.mapHeight;
        SetCollisionBorders(width, height);
    }

    /// <summary>
    /// The children must be ordered left, right, top, bottom. Each border is one unit thick and
    /// centred half a unit outside the area; with width 10, the right border's centre is at x 10.5.
    /// The one taken as top goes to y -0.5, and the one taken as bottom to height + 0.5.
    /// </summary>
    void SetCollisionBorders(int width, int height)
    {
        Transform leftBorder = transform.GetChild(0);
        Transform rightBorder = transform.GetChild(1);
        Transform topBorder = transform.GetChild(2);
        Transform bottomBorder = transform.GetChild(3);

        leftBorder.transform.position = new Vector3(-0.5f, height / 2f, 0);
        leftBorder.transform.localScale = new Vector3(1f, height, 1f);

        rightBorder.transform.position = new Vector3(width + 0.5f, height / 2f, 0);
        rightBorder.transform.localScale = new Vector3(1f, height, 1f);

        topBorder.transform.position = new Vector3(width / 2f, -0.5f, 0);
        topBorder.localScale = new Vector3(width, 1, 1f);

        bottomBorder.transform.position = new Vector3(width / 2f, height + 0.5f, 0);
        bottomBorder.localScale = new Vector3(width, 1, 1f);
    }
}
