/*
 * Main menu buttons: Start loads the Levels scene, and the other two open the settings and wheel
 * panels.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartMenu : MonoBehaviour {

    public SettingsPanel settingsPanel;
    public WheelPanel wheelPanel;

    public void OnStartClick()
    {
        SceneManager.LoadScene("Levels");
    }

    public void OnSettingsClick()
    {
        settingsPanel.Show();
    }

    public void OnWheelClick()
    {
        wheelPanel.Show();
    }


}
