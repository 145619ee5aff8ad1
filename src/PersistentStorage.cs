/*
 * Keeps player progress in a binary save file under Unity's persistent data path and exposes it to
 * the rest of the game. Awake loads or creates a DataBlob, makes sure its level list and storage
 * item array exist, opens level one and marks it as seen. Every other member reads or writes that
 * blob, so none should be called before Awake has run. SaveGame writes the whole blob back, while
 * a separate key-value dictionary is rebuilt empty on each Awake and is not part of the blob.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;


public class PersistentStorage : MonoBehaviour
{
    public PSListener events;

    public int LevelIndex;

    /// <summary>
    /// While this still refers to the blob's array, AppendToStorageItems changes the saved data
    /// directly and SaveGame persists it.
    /// </summary>
    public int[] storageItemsAmounts;
    private Dictionary<string, object> universalBlob;

    private DataBlob dataBlob;
    /// <summary>
    /// Same list object as dataBlob.levelStates; entry i holds level i+1, and its count is the
    /// number of opened levels.
    /// </summary>
    private List<LevelState> levelStates;

    private const string saveFileName = "save.bin";

    [Serializable]
    public class LevelState
    {
        public int stars;
        public bool isNew;
        public bool isWon;

        public LevelState()
        {
            stars = 0;
            isNew = true;
            isWon = false;
        }
    }

    private void Awake()
    {
        dataBlob = LoadDataBlob();

        // Level states and storage tools are kept in the save, so progress outlives a restart; a
        // new save, or one made before they were kept, starts them empty.
        if (dataBlob.levelStates == null)
        {
            dataBlob.levelStates = new List<LevelState>();
            dataBlob.storageItemsAmounts = new int[4];
        }
        levelStates = dataBlob.levelStates;
        // On an empty save this adds the first entry so levelStates[0] below exists; on an
        // existing save it returns at once.
        UnlockLevel(1);
        // Level one counts as already seen each time the game starts.
        levelStates[0].isNew = false;      

        storageItemsAmounts = dataBlob.storageItemsAmounts;
        universalBlob = new Dictionary<string, object>();
    }

    private DataBlob LoadDataBlob()
    {
        if (File.Exists(SaveFilePath))
        {
            var bf = new BinaryFormatter();
            using (var file = File.Open(SaveFilePath, FileMode.Open))
            {
                // The as cast yields null if the file holds some other type, and Awake then fails
                // when reading levelStates.
                return bf.Deserialize(file) as DataBlob;
            }
        }
        else
        {
            return new DataBlob();
        }
    }

    public void UnlockLevel(int levelIndex)
    {
        // Levels are 1-based and unlocking is cumulative: with 3 opened, UnlockLevel(5) adds 2
        // entries, while UnlockLevel(2) adds none.
        if (levelIndex <= OpenedLevelsCount) return;

        int levelsToUnlock = levelIndex - OpenedLevelsCount;
        for (int i = 0; i < levelsToUnlock; i++)
        {
            levelStates.Add(new LevelState());
        }
    }

    public void SaveGame()
    {
        var bf = new BinaryFormatter();
        // File.Create truncates any existing save, so each call replaces the file with the current
        // blob.
        var file = File.Create(SaveFilePath);
        bf.Serialize(file, dataBlob);
        file.Close();
        print("game saved");
    }

    public void DeleteSaveFile()
    {
        if (File.Exists(SaveFilePath))
            File.Delete(SaveFilePath);
    }

    public int OpenedLevelsCount { get { return levelStates.Count; } }

    /// <summary>
    /// Keeps the best star count: with 2 stored, passing 1 leaves 2 but still marks the level won.
    /// The level must be between 1 and OpenedLevelsCount, or the list indexer throws.
    /// </summary>
    public void SetStarsAndWon(int level, int stars)
    {
        levelStates[level - 1].stars = Mathf.Max(stars, levelStates[level - 1].stars);
        levelStates[level - 1].isWon = true;
    }

    public int GetStars(int level)
    {
        return levelStates[level - 1].stars;
    }

    public void SetNew(bool value, int level)
    {

        levelStates[level - 1].isNew = value;

    }    

    public bool IsNew(int level)
    {
        return levelStates[level - 1].isNew;       
    }

    public bool IsWon(int level) { return levelStates[level - 1].isWon; }

    public int HeartsNumber
    {
        get { return dataBlob.heartsNumber; }

        set {
            if (value == dataBlob.heartsNumber) return;

            dataBlob.heartsNumber = value;
            if (events != null)
                events(PSEType.Heart);
        }
    }

    public int Money
    {
        get { return dataBlob.money; }
        set {
            if (value == dataBlob.money) return;

            dataBlob.money = value;
            if (events != null)
                events(PSEType.Money);
        }
    }

    public int GetAbilityLevel(AbilityType abilityType)
    {
        // The enum's integer value picks the slot; for example, Booty reads index 3.
        return dataBlob.abilities[(int)abilityType];
    }

    public void SetAbilityLevel(AbilityType abilityType, int level)
    {
        dataBlob.abilities[(int)abilityType] = level;
    }

    public DateTime WheelLastUseTime
    {
        get { return dataBlob.wheelLastUseTime; }
        set {
            if (dataBlob.wheelLastUseTime == value) return;

            dataBlob.wheelLastUseTime = value;
        }
    }

    private string SaveFilePath
    {
        get { return Application.persistentDataPath + "/" + saveFileName; }
    }

    /// <summary>
    /// Adds element by element over the first four slots, so itemsToAppend needs at least four
    /// entries; nothing reaches disk until SaveGame.
    /// </summary>
    public void AppendToStorageItems(int[] itemsToAppend)
    {
        for (int i = 0; i < 4; i++)
        {
            storageItemsAmounts[i] += itemsToAppend[i];
        }
    }

    /// <summary>
    /// Throws KeyNotFoundException for a missing key and InvalidCastException when the stored value
    /// is not a T.
    /// </summary>
    public T GetItem<T>(string key)
    {
        return (T)universalBlob[key];
    } 

    /// <summary>
    /// A missing key returns defaultValue; with insertDefaultValue it is also stored, so a later
    /// plain GetItem finds it.
    /// </summary>
    public T GetItem<T>(string key, T defaultValue, bool insertDefaultValue=false)
    {
        if (universalBlob.ContainsKey(key))
            return (T)universalBlob[key];

        if (insertDefaultValue)
            universalBlob.Add(key, defaultValue);
        return defaultValue;
    }

    /// <summary>
    /// Adds or overwrites the value, which lives only in memory until the next Awake rebuilds the
    /// dictionary.
    /// </summary>
    public void SetItem(string key, object value)
    {
        universalBlob[key] = value;
    }
}
