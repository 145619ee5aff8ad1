/*
 * Persistent singleton that gives static access to the PersistentStorage and HeartTimer components
 * on its own object; any later instance destroys its object immediately. After every scene load it
 * restores normal time scale and calls SetNew(false) for the stored level index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {
    public static GameManager Instance { get; private set; }

    public static PersistentStorage PersistentStorage
    {
        get { return Instance.persistentStorage; }
    }

    public static HeartTimer HeartTimer
    {
        get { return Instance.heartTimer; }
    }

    private PersistentStorage persistentStorage;
    private HeartTimer heartTimer;

	private void Awake()
	{
		if (Instance == null)
		{
			Instance = this;

			DontDestroyOnLoad(gameObject);

			persistentStorage = GetComponent<PersistentStorage>();
			heartTimer = GetComponent<HeartTimer>();

			SceneManager.sceneLoaded += OnSceneLoaded;
		}
		else
		{
			DestroyImmediate(gameObject);
		}
	}

	private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
        Time.timeScale = 1;

        persistentStorage.SetNew(false, persistentStorage.LevelIndex);
    }
}
