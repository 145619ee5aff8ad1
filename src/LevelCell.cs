/*
 * Level-select button with three looks. Locked hides the number; opened shows a stars sprite; new
 * hides the background, shows the new marker and tints the number. Its level index is parsed from
 * the displayed text, so the label must hold a plain integer.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelCell : MonoBehaviour {
    public DialogData dialogData;

    public Image backgroundImage;
    public Image starsImage;
    public GameObject lockObject;
    public GameObject newObject;
    public Sprite[] starsSprites;
    public Sprite lockedSprite;
    public Sprite unlockedSprite;
    public Sprite newStarsSprite;
    public Button button;
    public Text levelText;

    private static readonly Color newLevelTextColor = new Color(0.0f, 0.5843137f, 0.6862745f);

    public void Open(bool open)
    {
        backgroundImage.enabled = true;

        backgroundImage.sprite = open ? unlockedSprite : lockedSprite;
        button.enabled = open;
        starsImage.gameObject.SetActive(open);
        lockObject.SetActive(!open);
        newObject.SetActive(false);

        levelText.enabled = open;
        // When locked, the text is hidden, so its color and outline are left as they were.
        if (open)
        {
            levelText.color = Color.white;
            levelText.GetComponent<Outline>().enabled = true;
        }
    }

    public void SetNew()
    {
        button.enabled = true;
        newObject.SetActive(true);

        backgroundImage.enabled = false;

        starsImage.sprite = newStarsSprite;

        levelText.enabled = true;
        levelText.color = newLevelTextColor;
        levelText.GetComponent<Outline>().enabled = false;

        lockObject.SetActive(false);
    }

    public void SetStars(int stars)
    {
        // stars indexes starsSprites directly; for example, a value of 3 needs at least four
        // sprites.
        starsImage.sprite = starsSprites[stars];
    }

    public int LevelIndex { get { return int.Parse(levelText.text); } }
}
