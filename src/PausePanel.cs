/*
 * Toggles pause on the level controller, fading this panel and blurring the camera. From pause the
 * player can resume, restart, quit to the level list, or open the goals panel, which hides this
 * panel until its close callback fades it back in.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PausePanel : MonoBehaviour
{

    private SmoothShow smoothShow;
    private bool goalsMode;

    void Awake()
    {
        smoothShow = GetComponent<SmoothShow>();

        transform.GetChild(0).gameObject.SetActive(false);
    }

    public void OnPauseClick()
    {
        PauseGame(!Singleton<LevelController>.Instance.Paused);
    }


    void PauseGame(bool pause)
    {

        if (!pause && goalsMode)
        {
            Singleton<GoalsPanel>.Instance.Hide();
            goalsMode = false;
        }

        // The fade uses the pause state read before it is updated, so pausing shows the panel and
        // unpausing hides it.
        smoothShow.Show(!Singleton<LevelController>.Instance.Paused);

        Singleton<LevelController>.Instance.Paused = pause;
        Singleton<CameraEffector>.Instance.Blur(pause);
    }

    public void OnResumeClick()
    {
        PauseGame(false);
    }

    public void OnRestartClick()
    {
        Singleton<LevelController>.Instance.RestartLevel(false);
    }

    public void OnQuitClick()
    {
        SceneManager.LoadScene("Levels");
    }

    public void OnGoalsClick()
    {

        goalsMode = true;
        Singleton<GoalsPanel>.Instance.Show(Singleton<MapReader>.Instance.goals, new SimpleCommand(OnInfoClose));

        smoothShow.Show(false);

    }

    void OnInfoClose()
    {

        goalsMode = false;
        smoothShow.Show(true);

    }
}
