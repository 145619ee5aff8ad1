/*
 * Loads a level map as JSON from Resources with LitJson and builds its scene objects. GenerateAll
 * parses the file, stores size, goals and crystal count, then spawns the map. That order is
 * required because CreateMapObjects and ObjectRect both read mapWidth and mapHeight. Cells of the
 * "Main" layer become prefabs from parseData, an "Objects" layer may mark cells as cracked, and an
 * object group yields zombie boxes and areas.
 */
using System;
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class MapReader : Singleton<MapReader>
{
    /// <summary>
    /// When non-empty, this is used as the Resources path in place of the chapter path built from
    /// the level index.
    /// </summary>
    public string overrideMap;
    [Header("Map Objects")]
    public TerrainParseData parseData;
    [Header("Special Objects")]
    public Area areaPrefab;
    public ZombieBox zombieboxPrefab;

    /// <summary>
    /// Pixels of one cell in the map's object layer.
    /// </summary>
    const int tileSize = 64;        //hardcoded для картинок 64х64
    /// <summary>
    /// The only object-layer index accepted; it makes the spawned object of that cell break.
    /// </summary>
    private const int crackIndex = 34;

    //размеры карты
    public int mapWidth { get; private set; }
    public int mapHeight { get; private set; }

    public LevelGoals goals { get; private set; }

    //разбираем файл карты и размещаем, что требуется...
    public void GenerateAll()
    {
        ParseResult result;
        if (String.IsNullOrEmpty(overrideMap))
        {
            result = ParseMap(GameManager.PersistentStorage.LevelIndex);
        }
        else
        {
            result = ParseMap(overrideMap);
        }

        // The crystal count is passed on only when the map gives a positive value.
        if (result.victoryCrystalsCount > 0)
        {
            Singleton<LevelController>.Instance.victoryCrystalsCount = result.victoryCrystalsCount;
        }
        this.mapHeight = result.mapHeight;
        this.mapWidth = result.mapWidth;
        // Stays null unless the map's properties hold both result keys.
        this.goals = result.goals;
        CreateMapObjects(result.jsonData);
    }

    //чтение параметров карты
    public static ParseResult ParseMap(int levelIndex)
    {
        // Level 3, for example, loads "Maps/Chapter1/3".
        string levelName = "Maps/Chapter1/" + levelIndex;        //хардкод пути к картам уровней
        return ParseMap(levelName);
    }

    static ParseResult ParseMap(string levelName)
    {
        ParseResult result = new ParseResult();
        TextAsset jsonText = Resources.Load<TextAsset>(levelName);
        if (jsonText == null)
        {
            throw new Exception("can't find map named " + levelName);
        }
        result.jsonData = JsonMapper.ToObject(jsonText.text);
        result.mapHeight = (int)result.jsonData["height"];
        result.mapWidth = (int)result.jsonData["width"];

        if (result.jsonData.Keys.Contains("properties"))
        {
            JsonData properties = result.jsonData["properties"];
            ICollection<string> keys = properties.Keys;
            if (keys.Contains("VictoryCrystalsCount"))
            {
                result.victoryCrystalsCount = (int)properties["VictoryCrystalsCount"];
            }
            if (keys.Contains("VictoryEnemyResult") && keys.Contains("VictoryMoneyResult"))
            {
                string victoryEnemyResult = (string)properties["VictoryEnemyResult"];
                string victoryMoneyResult = (string)properties["VictoryMoneyResult"];
                // The money string is passed first, matching the parameter order of LevelGoals.
                result.goals = new LevelGoals(victoryMoneyResult, victoryEnemyResult);
            }
        }

        return result;
    }

    void CreateMapObjects(JsonData jsonData)
    {
        JsonData layers = jsonData["layers"];
        JsonData main = null;
        JsonData onTop = null;
        JsonData areas = null;
        // Layer roles are chosen by name, and any other objectgroup counts as the areas layer; if
        // several layers match one role, the last one wins.
        foreach (JsonData layer in layers)
        {
            if ((string)layer["name"] == "Main")
            {
                main = layer;
            }
            else if ((string)layer["name"] == "Objects")
            {
                onTop = layer;
            }
            else if ((string)layer["type"] == "objectgroup")
            {
                areas = layer;
            }
        }
        for (int i = 0; i < main["data"].Count; i++)
        {
            // Stored values are one more than the index, with 0 meaning none, so an empty cell
            // becomes -1.
            int objectIndex = onTop == null ? -1 : (int)onTop["data"][i] - 1;
            // An object other than a crack skips the whole cell, including its tile.
            if (objectIndex != -1 && objectIndex != crackIndex)
            {
                Debug.LogWarning("unknown object: " + objectIndex);
                continue;
            }
            int mapIndex = (int)main["data"][i] - 1;
            if (mapIndex == -1)
            {
                continue;
            }
            if (mapIndex >= parseData.descriptions.Length)
            {
                Debug.LogWarning("unknown tile: " + mapIndex);
                continue;
            }
            // Data runs row by row from the top, so rows are flipped. With width 10 and height 8,
            // i = 0 gives (0, 7) and i = 15 gives (5, 6).
            int x = i % mapWidth;
            int y = mapHeight - (i / mapWidth) - 1;
            ParseDesc parseDesc = parseData.descriptions[mapIndex];
            // A description should set spawnable or gameObject but not both; if both are set, the
            // cell is skipped with a warning.
            if (parseDesc.spawnable != null)
            {
                if (parseDesc.gameObject != null)
                {
                    Debug.LogWarning("spawn conflict: " + mapIndex);
                    continue;
                }
                MonoBehaviour spawned = Instantiate(parseDesc.spawnable, new Vector2(x, y), Quaternion.identity);
                // A crack on a spawn that is not IBreakable leaves the object spawned but skips
                // its variation and parenting.
                if(objectIndex == crackIndex)
                {
                    if(spawned is IBreakable)
                    {
                        (spawned as IBreakable).Break();
                    }
                    else
                    {
                        Debug.LogWarning("wrong breakable: " + mapIndex);
                        continue;
                    }
                }
                if(spawned is IVariable)
                {
                    (spawned as IVariable).SetVariation(parseDesc.variation);
                }
                if (parseDesc.mapIsParent)
                {
                    spawned.transform.SetParent(transform);
                }
            }
            else if (parseDesc.gameObject != null)
            {
                GameObject spawned = Instantiate(parseDesc.gameObject, new Vector2(x, y), Quaternion.identity);
                if (parseDesc.mapIsParent)
                {
                    spawned.transform.SetParent(transform);
                }
            }
            else
            {
                Debug.LogWarning("unknown tile: " + mapIndex);
                continue;
            }
        }
        if (areas != null)
        {
            CreateAreas(areas["objects"]);
        }
    }

    /// <summary>
    /// Object rectangles are in pixels from the top left; an area gets the zombie boxes that lie
    /// in it as its agents.
    /// </summary>
    void CreateAreas(JsonData objects)
    {
        // Two passes, so that every zombie box exists before any area collects its agents.
        List<ZombieBox> boxes = new List<ZombieBox>();
        foreach (JsonData obj in objects)
        {
            if ((string)obj["type"] == "ZombieBox")
            {
                ZombieBox box = Instantiate(zombieboxPrefab, ObjectRect(obj).position, Quaternion.identity);
                // The direction property must exactly match a Direction name, or Enum.Parse
                // throws.
                box.direction = (Direction)Enum.Parse(typeof(Direction), (string)obj["properties"]["direction"]);
                box.transform.SetParent(transform);
                boxes.Add(box);
            }
        }
        foreach (JsonData obj in objects)
        {
            if ((string)obj["type"] == "Area")
            {
                Rect rect = ObjectRect(obj);
                Area area = Instantiate(areaPrefab, rect.center, Quaternion.identity);
                area.SetSize(rect.width, rect.height);
                // A box belongs to an area when its corner plus Utils.halfVector lies inside the
                // area's rectangle.
                area.agents = boxes.FindAll(box => rect.Contains((Vector2)box.transform.position + Utils.halfVector)).ToArray();
                area.transform.SetParent(transform);
            }
        }
    }

    Rect ObjectRect(JsonData obj)
    {
        float width = obj["width"].ToFloat() / tileSize;
        float height = obj["height"].ToFloat() / tileSize;
        float x = obj["x"].ToFloat() / tileSize;
        // Converts a top-down pixel y into cell units from the bottom. With mapHeight 10, y 128
        // and height 64, height is 1 and y = 10 - 2 - 1 = 7.
        float y = mapHeight - obj["y"].ToFloat() / tileSize - height;
        return new Rect(x, y, width, height);
    }

    private struct SpawnObjectParams
    {
        public bool isMapParent;
        public GameObject prefab;
        public SpawnObjectParams(bool isMapParent, GameObject prefab)
        {
            this.isMapParent = isMapParent;
            this.prefab = prefab;
        }
    }
}
