/*
 * Shows a result value and, for one or more stars, the filled-stars sprite at index stars - 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinCell : MonoBehaviour {

    public Text valueText;
    public Image starsImage;
    public Sprite[] filledStars;

	public void SetData(int stars, int textValue)
    {

        if (stars > 0)
        {
            starsImage.sprite = filledStars[stars - 1];
        }

        valueText.text = textValue.ToString();
    }
}
