/*
 * Runs one level scene: it builds the map, finds the crystals, plays the intro and decides between
 * win and defeat. A win comes from lining up enough crystals of one variation in a row or column
 * after a crystal moves; destroying a crystal is a defeat. Both outcomes pause time, lock input
 * and show a panel. LevelEvent tells listeners about turns, wins, restarts and level changes
 * before they happen. Progress from a win is held in saveToPSLater and written when the scene is
 * destroyed or the next level is chosen, unless a restart discards it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelController : Singleton<LevelController>
{
    public InfoBar infoBar;
    public LowBar lowBar;
    public WinPanel winPanel;
    public DefeatPanel defeatPanel;
    public DialogController dialogController;
    public LevelPanel levelPanel;
    public Notification notification;
    public MapReader mapReader;
    [HideInInspector]
    public int victoryCrystalsCount;
    private List<Crystal> crystals;
    private int money;
    /// <summary>
    /// Deferred save built by Win; RestartLevel clears it, and NextLevel or OnDestroy runs it.
    /// </summary>
    private Action saveToPSLater;
    /// <summary>
    /// Scratch flags for the checked row and column, one per map column and row, reused by each win
    /// check.
    /// </summary>
    private bool[] horizontalCrystalLine;
    private bool[] verticalCrystalLine;
    public event OnLevelEvent LevelEvent;

    private bool _paused;

    protected override void Awake()
    {
        base.Awake();
        mapReader.GenerateAll();
        // Sized from the map dimensions, so the map must be generated first.
        horizontalCrystalLine = new bool[mapReader.mapWidth];
        verticalCrystalLine = new bool[mapReader.mapHeight];
    }

    void Start()
    {
        infoBar.SetMoney(money);
        GameObject[] goCrystals = GameObject.FindGameObjectsWithTag("Crystal");
        crystals = new List<Crystal>();
        for (int i = 0; i < goCrystals.Length; i++)
        {
            crystals.Add(goCrystals[i].GetComponent<Crystal>());
        }
        if (victoryCrystalsCount == 0)
        {
            victoryCrystalsCount = goCrystals.Length;
        }

        StartCoroutine(StartIntro());
    }

    private IEnumerator StartIntro()
    {
        Singleton<InputController>.Instance.LockInput(LockChannel.LevelIntro, true);
        // Pausing sets timeScale to 0, so each wait below uses real time or a flag rather than
        // scaled time.
        Paused = true;

        if (dialogController.HasDialog)
        {
            dialogController.gameObject.SetActive(true);
            yield return dialogController.StartWork();
            dialogController.gameObject.SetActive(false);
        }

        PersistentStorage ps = GameManager.PersistentStorage;
        // The notification shows only when replaying a level that was already won and while its
        // storage flag is unset; the flag is only read here.
        if (!ps.IsNew(ps.LevelIndex) && ps.IsWon(ps.LevelIndex) && !ps.GetItem<bool>("notificationStorageKey", false, false))
        {
            notification.gameObject.SetActive(true);
            bool waitForNotification = true;
            // The command clears the flag when the notification finishes, which ends the wait.
            notification.Show(new SimpleCommand(()=> waitForNotification = false));
            yield return new WaitWhile(() => waitForNotification);
        }

        levelPanel.gameObject.SetActive(true);

        Singleton<CameraEffector>.Instance.Blur(true);
        yield return new WaitForSecondsRealtime(0.5f);
        yield return levelPanel.AnimateCoroutine();

        Singleton<CameraEffector>.Instance.MoveForwardAndBack();
        // Releasing the intro lock alone does not free input; the pause channel is cleared by the
        // next line.
        Singleton<InputController>.Instance.LockInput(LockChannel.LevelIntro, false);
        Paused = false;
        Singleton<CameraEffector>.Instance.Blur(false);

        levelPanel.gameObject.SetActive(false);
    }

    public void Turn(bool abilityUsed)
    {
        if (LevelEvent != null)
        {
            // Inventory handles this event by deselecting the current item.
            LevelEvent(LevelEventType.OnTurnEnded, null);
        }
    }

    public void BombBurst(CellAdress adress)
    {
        // Hits the eight cells around the bomb cell; the bomb's own cell is skipped.
        const int maxSpanDistance = 1;
        Vector2 v = adress.ToPosition() + Utils.halfVector;

        for (int i = -maxSpanDistance; i <= maxSpanDistance; i++)
        {
            for (int j = -maxSpanDistance; j <= maxSpanDistance; j++)
            {
                if (i == 0 && j == 0)
                {
                    continue;
                }

                Collider2D cldr = Physics2D.OverlapPoint(v + new Vector2(i, j), Utils.bombBurstMask);
                if (cldr == null || cldr.CompareTag("MapBorder"))
                {
                    continue;
                }

                if (cldr.gameObject.layer == Utils.enemyLayer)
                {
                    // Enemy colliders sit on a child object, so the Enemy component is read from
                    // the parent.
                    cldr.transform.parent.GetComponent<Enemy>().GetDamage(100);
                }
                else
                {
                    // Anything else in the mask is destroyed; if it is a crystal, DestroyObject
                    // ends the level in defeat.
                    DestroyObject(cldr.gameObject);
                }
            }
        }
    }

    public void AddMoney(int money)
    {
        this.money += money;
        infoBar.SetMoney(this.money);
    }

    public void ObjectReplaced(Transform transform)
    {
        if (transform.gameObject.CompareTag("Crystal"))
        {
            CheckWinCrystalCondition(transform.gameObject.GetComponent<Crystal>());
        }
    }

    private void CheckWinCrystalCondition(Crystal paragonCrystal)
    {
        if (paragonCrystal.IsBlack)
        {
            return;
        }
        // Adding 0.5 before truncating rounds a non-negative coordinate to the nearest cell, so
        // 2.6 becomes 3.
        int cy = (int)(paragonCrystal.transform.position.y + 0.5f);
        int cx = (int)(paragonCrystal.transform.position.x + 0.5f);

        Array.Clear(horizontalCrystalLine, 0, horizontalCrystalLine.Length);
        Array.Clear(verticalCrystalLine, 0, verticalCrystalLine.Length);

        foreach (Crystal crystal in crystals)
        {
            if (crystal.variation != paragonCrystal.variation)
            {
                continue;
            }

            int y = (int)(crystal.transform.position.y + 0.5f);
            int x = (int)(crystal.transform.position.x + 0.5f);

            if (y == cy)
            {
                // A Unity object converts to bool as true while it is alive, so this marks the
                // cell as holding a matching crystal.
                horizontalCrystalLine[x] = crystal;
            }
            if (x == cx)
            {
                verticalCrystalLine[y] = crystal;
            }
        }

        // Looks for an unbroken run: with victoryCrystalsCount at 3, the flags F T T T reach 3 at
        // index 3 and win, while T T F T never do.
        int crystalsCount = 0;
        for (int i = 0; i < horizontalCrystalLine.Length; i++)
        {
            if (horizontalCrystalLine[i])
            {
                crystalsCount++;
            }
            else
            {
                crystalsCount = 0;
            }

            if (crystalsCount == victoryCrystalsCount)
            {
                Win();
                return;
            }
        }

        crystalsCount = 0;
        for (int i = 0; i < verticalCrystalLine.Length; i++)
        {
            if (verticalCrystalLine[i])
            {
                crystalsCount++;
            }
            else
            {
                crystalsCount = 0;
            }

            if (crystalsCount == victoryCrystalsCount)
            {
                Win();
                return;
            }
        }
    }

    public void Defeat(DefeatType defeatType)
    {
        Paused = true;
        foreach (Crystal c in crystals)
        {
            c.OnDefeat();
        }
        Singleton<InputController>.Instance.LockInput(LockChannel.EndGame, true);
        lowBar.Hide();
        defeatPanel.SetType(defeatType);
        StartCoroutine(DefeatCoroutine());
    }

    private IEnumerator DefeatCoroutine()
    {
        // Time is paused by now, so the delay before the panel uses real seconds.
        yield return new WaitForSecondsRealtime(1f);
        defeatPanel.GetComponent<SmoothShow>().Show(true);
        Singleton<CameraEffector>.Instance.Blur(true);
    }

    private IEnumerator WinCoroutine()
    {
        yield return new WaitForSecondsRealtime(1f);
        winPanel.GetComponent<SmoothShow>().Show(true);
        Singleton<CameraEffector>.Instance.Blur(true);
    }

    public void Win()
    {
        if (LevelEvent != null)
        {
            // Raised first, so listeners such as Inventory settle storage before the pause and the
            // deferred save are set up.
            LevelEvent(LevelEventType.OnBeforeWin, null);
        }

        Paused = true;
        Singleton<InputController>.Instance.LockInput(LockChannel.EndGame, true);
        lowBar.Hide();

        int totalStars = 0;
        foreach (Crystal c in crystals)
        {
            c.OnWin();
        }
        LevelGoals goals = Singleton<MapReader>.Instance.goals;

        if (goals != null)
        {
            int m = money;
            int moneyAmountStars;
            if (m < goals.money[0])
            {
                moneyAmountStars = 0;
            }
            else if (m < goals.money[1])
            {
                moneyAmountStars = 1;
            }
            else if (m < goals.money[2])
            {
                moneyAmountStars = 2;
            }
            else
            {
                moneyAmountStars = 3;
            }

            int k = Singleton<UnitsController>.Instance.EnemiesKilled();
            int zombiesKilledStars;
            if (k < goals.zombies[0])
            {
                zombiesKilledStars = 0;
            }
            else if (k < goals.zombies[1])
            {
                zombiesKilledStars = 1;
            }
            else if (k < goals.zombies[2])
            {
                zombiesKilledStars = 2;
            }
            else
            {
                zombiesKilledStars = 3;
            }
            winPanel.SetStars(moneyAmountStars, zombiesKilledStars, m, k);
            // The integer average rounds down: 3 money stars and 2 kill stars give 2. Without
            // goals, totalStars stays 0.
            totalStars = (moneyAmountStars + zombiesKilledStars) / 2;
            winPanel.SetTotalStars(totalStars);
        }

        PersistentStorage ps = GameManager.PersistentStorage;
        // Money goes to storage at once; only the stars, the unlock and the save wait for
        // saveToPSLater.
        ps.Money += money;
        StartCoroutine(WinCoroutine());
        // The level index is read when the action runs, so NextLevel must run it before advancing
        // the index.
        saveToPSLater = () =>
        {
            int cur = ps.LevelIndex;
            ps.SetStarsAndWon(cur, totalStars);
            ps.UnlockLevel(cur + 1);
            ps.SaveGame();
        };
    }

    public void DestroyObject(GameObject gameObject)
    {
        // Destroy takes effect at the end of the frame, so the layer, tag and components can still
        // be read below.
        Destroy(gameObject);
        if (gameObject.layer == Utils.defaultLayer)
        {
            Singleton<CameraEffector>.Instance.Shake(ShakeType.Small);
        }
        if (!gameObject.CompareTag("Crystal"))
        {
            return;
        }
        crystals.Remove(gameObject.GetComponent<Crystal>());
        Defeat(DefeatType.Crystal);
    }

    public bool Paused
    {
        get
        {
            return _paused;
        }
        set
        {
            // Setting the same value twice does nothing, which keeps the time scale and the pause
            // lock in step.
            if (_paused == value)
            {
                return;
            }
            _paused = value;
            Time.timeScale = _paused ? 0f : 1f;
            Singleton<InputController>.Instance.LockInput(LockChannel.Pause, _paused);
        }
    }

    private void OnDestroy()
    {
        if (saveToPSLater != null)
        {
            saveToPSLater();
        }
    }

    public void RestartLevel(bool won)
    {
        // A restart drops the pending save, so the stars and unlock from a win are not recorded,
        // though Win has already added the money.
        saveToPSLater = null;
        if (LevelEvent != null)
        {
            LevelEvent(LevelEventType.OnBeforeRestart, won);
        }

        SceneManager.LoadScene("Main");
    }

    public void NextLevel()
    {
        if (LevelEvent != null)
        {
            // Listeners settle storage before the pending save runs and before the index advances.
            LevelEvent(LevelEventType.OnBeforeNext, null);
        }
        if (saveToPSLater != null)
        {
            saveToPSLater();
            saveToPSLater = null;
        }
        GameManager.PersistentStorage.LevelIndex++;
        GameManager.PersistentStorage.SetItem(DialogController.storageDialogKey, null);
        // Restart and next level both reload the Main scene; only the stored state differs.
        SceneManager.LoadScene("Main");
    }

}
