/*
 * End-of-level panel: it fills the money and zombie result cells, lights up to three total stars,
 * and offers menu, restart, next level and goals. Opening goals hides this panel until the goals
 * close callback fades it back in.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WinPanel : MonoBehaviour
{

    public GameObject cells;
    public GameObject stars;
    public Sprite[] starsImages; //must be three values

    private SmoothShow smoothShow;

    void Awake()
    {
        smoothShow = GetComponent<SmoothShow>();
    }

    public void SetStars(int moneyStars, int zombiesStars, int moneyValue, int zombiesValue)
    {

        var cellsController = cells.GetComponentsInChildren<WinCell>();

        // Cell order in the hierarchy decides which row shows money and which shows zombies.
        cellsController[0].SetData(moneyStars, moneyValue);
        cellsController[1].SetData(zombiesStars, zombiesValue);
    }

    public void SetTotalStars(int amount)
    {

        if (amount > 0)
        {

            var imagesController = stars.GetComponentsInChildren<Image>();

            // Images are read from index 1, skipping the first one found, because
            // GetComponentsInChildren also searches the stars object itself.
            imagesController[1].sprite = starsImages[0];

            if (amount > 1)
                imagesController[2].sprite = starsImages[1];

            if (amount > 2)
                imagesController[3].sprite = starsImages[2];

        }
    }

    public void OnMenuClick()
    {
        SceneManager.LoadScene("Levels");
    }

    public void OnInfoClick()
    {
        Singleton<GoalsPanel>.Instance.Show(Singleton<MapReader>.Instance.goals, new SimpleCommand(OnInfoClose));
        smoothShow.Show(false);
    }

    public void OnNextClick()
    {
       Singleton<LevelController>.Instance.NextLevel();
    }

    private void OnInfoClose()
    {

        smoothShow.Show(true);
    }

    public void OnRestartClick()
    {
        Singleton<LevelController>.Instance.RestartLevel(true);
    }
}
