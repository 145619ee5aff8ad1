/*
 * Singleton panel listing three money goals and three enemy goals. Show fills them, stores the
 * close and go callbacks and fades the panel in through SmoothShow. The close callback runs at
 * most once per Show, and the go button is visible only when a go callback is given.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GoalsPanel : Singleton<GoalsPanel>
{
    event SimpleCommand closeEvent;
    event SimpleCommand goEvent;

    public Button goButton;

    public Text[] moneyGoals;
    public Text[] enemyGoals;

    private SmoothShow smoothShow;

    protected override void Awake()
    {
        base.Awake();
        smoothShow = GetComponent<SmoothShow>();
    }

    void Start()
    {
        transform.GetChild(0).gameObject.SetActive(false);
    }

    public void Show(LevelGoals goals, SimpleCommand closeEvent, SimpleCommand goEvent=null)
    {
        if (goals != null)
        {
            // Both goal arrays and both Text arrays must hold at least three entries; null goals
            // leaves the previous texts in place.
            for (var i = 0; i < 3; i++)
            {
                moneyGoals[i].text = goals.money[i].ToString();
                enemyGoals[i].text = goals.zombies[i].ToString();
            }
        }

        goButton.gameObject.SetActive(goEvent!=null);

        this.closeEvent = closeEvent;
        this.goEvent = goEvent;

        smoothShow.Show(true);
    }

    public void Hide()
    {
        smoothShow.Show(false);
    }

    public void OnCloseClick()
    {
        smoothShow.Show(false);

        // Clearing the callback after it runs keeps a second close click from calling it again.
        if (closeEvent != null)
        {
            closeEvent();
            closeEvent = null;
        }
    }

    public void OnGoClick()
    {
        if (goEvent != null)
        {
            goEvent();
        }
    }
}
