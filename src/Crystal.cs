using UnityEngine;

/// <summary>
/// A pushable block that wins in a line of its own colour. Variation 0 is the black crystal,
/// which has no colour until a soul gives it one.
/// </summary>
public class Crystal : MonoBehaviour, IVariable
{
    public int variation;
    /// <summary>
    /// Indexed by variation, black first.
    /// </summary>
    public Sprite[] variationSprites;
    public GameObject winEffect;
    public GameObject defeatEffect;

    public bool IsBlack
    {
        get { return variation == 0; }
    }

    public void SetVariation(int variation)
    {
        this.variation = variation;
        GetComponent<SpriteRenderer>().sprite = variationSprites[variation];
    }

    public void OnWin()
    {
        winEffect.SetActive(true);
    }

    public void OnDefeat()
    {
        defeatEffect.SetActive(true);
    }
}
