/*
 * Level-select screen. It lays out one sheet of level cells from persistent progress and shows a
 * level's goals when a cell is clicked. When the player confirms, it spends a heart, records the
 * level, its dialog and the chosen items, then loads the Main scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Levels : MonoBehaviour {
    public const int LevelsPerSheet = 12;

    public GameObject levelsObject;

    private LevelCell selectedCell;

	private void Start() {
        UpdateLevels();
	}

    public void UpdateLevels()
    {
        // Cells are matched to levels by hierarchy order, so child i must be level i+1 and there
        // must be at least LevelsPerSheet cells.
        LevelCell[] levels = levelsObject.GetComponentsInChildren<LevelCell>();

        PersistentStorage persistentStorage = GameManager.PersistentStorage;

        for (int i = 0; i < LevelsPerSheet; i++)
        {
            int levelNumber = i + 1;

            // Levels unlock in order; for example, OpenedLevelsCount 3 opens levels 1 to 3 and
            // locks the rest.
            bool levelOpened = i < persistentStorage.OpenedLevelsCount;
            bool levelNew = levelOpened && persistentStorage.IsNew(levelNumber);

            if (levelNew)
            {
                levels[i].SetNew();
            }
            else if (levelOpened)
            {
                levels[i].Open(true);
                levels[i].SetStars(persistentStorage.GetStars(levelNumber));
            }
            else
            {
                levels[i].Open(false);
            }
        }
    }

    public void OnLevelClick(LevelCell cell)
    {
        selectedCell = cell;

        ParseResult mapResult = MapReader.ParseMap(cell.LevelIndex);

        // Resets the item picker before showing goals, which also writes zeros to the saved chosen
        // amounts.
        StorageController.Instance.ResetToStorage();
        GoalsPanel.Instance.Show(mapResult.goals, null, OnGoClick);
    }

    private void OnGoClick()
    {
        PersistentStorage persistentStorage = GameManager.PersistentStorage;

        persistentStorage.HeartsNumber--;
        persistentStorage.LevelIndex = selectedCell.LevelIndex;
        persistentStorage.SetItem("storageDialogKey", selectedCell.dialogData);

        int[] itemsStorageForLevel = persistentStorage.GetItem<int[]>(StorageController.itemsStorageKey);

        for (int i = 0; i < 4; i++) {
            // Takes the chosen items out of the stored stock, matching the four-entry arrays
            // StorageController keeps.
            persistentStorage.storageItemsAmounts[i] -= itemsStorageForLevel[i];
        }

        SceneManager.LoadScene("Main");
    }

    public void OnBackClick()
    {
        SceneManager.LoadScene("Start");
    }

    public void OnCharacterClick()
    {
        SceneManager.LoadScene("Character");
    }
}
