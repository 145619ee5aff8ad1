/*
 * Drives the defeat screen: SetType picks a sprite and caption for the defeat type, and the
 * buttons open the level list, restart the level, or hide this panel while the goals panel is
 * open.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DefeatPanel : MonoBehaviour
{
    public Image image;
    public Text text;
    public Sprite[] spritesByType;

    private SmoothShow smoothShow;
    string[] texts = new string[] { "YOU DIED", "DEFEAT" };

    void Awake()
    {
        smoothShow = GetComponent<SmoothShow>();
    }

    public void SetType(DefeatType type)
    {
        // Both spritesByType and texts are indexed by the enum value, so each value must be a
        // valid index; texts holds two entries.
        image.sprite = spritesByType[(int)type];
        image.SetNativeSize();
        text.text = texts[(int)type];
    }

    public void OnMenuClick()
    {
        SceneManager.LoadScene("Levels");
    }

    public void OnInfoClick()
    {
        Singleton<GoalsPanel>.Instance.Show(Singleton<MapReader>.Instance.goals, OnInfoClose);
        smoothShow.Show(false);
    }

    /// <summary>
    /// Passed to GoalsPanel as its close callback, so this panel fades back in when the goals panel
    /// is closed.
    /// </summary>
    void OnInfoClose()
    {
        smoothShow.Show(true);
    }

    public void OnRestartClick()
    {
        Singleton<LevelController>.Instance.RestartLevel(false);
    }
}
