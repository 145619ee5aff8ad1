using UnityEngine;

/// <summary>
/// A wall that the crack marker turns into a cracked wall, which the tools can break.
/// </summary>
public class Wall : MonoBehaviour, IBreakable
{
    public Sprite crackedSprite;

    public void Break()
    {
        gameObject.tag = "WallCracked";
        GetComponent<SpriteRenderer>().sprite = crackedSprite;
    }
}
