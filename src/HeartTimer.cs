/*
 * Regenerates hearts. The component stays enabled only while both a time gate and a count gate are
 * open, and Update then adds one stored heart every timeForHeart seconds. The time gate closes
 * when a scene named Main loads, or on destroy, and opens for any other scene. The count gate is
 * open while stored hearts are below MaxHearts, and storage heart events re-check it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HeartTimer : MonoBehaviour {
    public float timeForHeart = 10f;
    public int initialHeartNumber = 5;
    public CharacterAbilityData heartAbilityData;

    private float timeCounter = 0;
    private int _maxHearts;
    private bool _allowTime = false;
    private bool _allowNumber = false;

    public int MaxHearts
    {
        get
        {
            return _maxHearts;
        }
        set
        {
            if (value == _maxHearts)
                return;

            _maxHearts = value;
            // Re-checks the count gate, because moving the cap can change whether regeneration is
            // needed.
            AllowNumber = GameManager.PersistentStorage.HeartsNumber < MaxHearts;
        }
    }

    private bool AllowTime
    {
        get
        {
            return _allowTime;
        }
        set
        {
            if (value == _allowTime)
                return;
            
            _allowTime = value;
            enabled = AllowNumber && AllowTime;
        }
    }

    private bool AllowNumber
    {
        get
        {
            return _allowNumber;
        }
        set
        {
            if (value == _allowNumber)
                return;

            _allowNumber = value;
            enabled = AllowNumber && AllowTime;
            // Clears progress when hearts are full, so the next refill after spending one waits a
            // full interval.
            if (!_allowNumber)
                timeCounter = 0;
        }
    }

    private void Awake()
    {
        PersistentStorage persistentStorage = GameManager.PersistentStorage;

        // MaxHearts is the initial count plus the rounded heart-ability value for the stored
        // ability level.
        MaxHearts = initialHeartNumber + Mathf.RoundToInt(heartAbilityData.value[persistentStorage.GetAbilityLevel(AbilityType.Heart)]);

        SceneManager.sceneLoaded += OnSceneLoaded;

        GameManager.PersistentStorage.events += OnPSEvent;

        // Setters return early on unchanged values, so this write makes sure enabled gets computed
        // from both gates.
        AllowTime = true;
        AllowNumber = persistentStorage.HeartsNumber < MaxHearts;
    }

	private void Update()
	{
        timeCounter += Time.deltaTime;
        if (timeCounter >= timeForHeart)
        {
            // Subtracts rather than zeroing to keep the overshoot; for example, a counter of 10.03
            // with timeForHeart 10 leaves 0.03.
            timeCounter -= timeForHeart;
            GameManager.PersistentStorage.HeartsNumber++;
        }
	}

    private void OnDestroy()
    {
        AllowTime = false;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        AllowTime = scene.name != "Main";
    }

    private void OnPSEvent(PSEType eventType)
    {
        if (eventType != PSEType.Heart)
            return;

        AllowNumber = GameManager.PersistentStorage.HeartsNumber < MaxHearts;
    }

    public float TimeRemain { get { return timeForHeart - timeCounter; } }
}
