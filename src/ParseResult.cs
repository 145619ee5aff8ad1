/*
 * Parsed level result: victory crystal count, map height and width, raw LitJson data and goals.
 */
using LitJson;

public struct ParseResult
{
    public int victoryCrystalsCount;
    public int mapHeight;
    public int mapWidth;
    public JsonData jsonData;
    public LevelGoals goals;
}
