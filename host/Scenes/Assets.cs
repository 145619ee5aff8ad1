/*
 * Builds ability and dialog assets from JSON TextAssets in Resources. Ability parses each
 * AbilityType once and caches the result for the life of the process, so every caller gets the
 * same instance; Host.Start does not clear this cache. Dialog reads its file again and makes a new
 * DialogData on each call.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The game's asset data (CharacterAbilityData, DialogData), read from plain JSON in Resources
/// as the scenes' asset files would give it.
/// </summary>
public static class Assets
{
    /// <summary>
    /// Shared by the Character scene rows, the info window and the Player prefab, which all ask for
    /// the same types.
    /// </summary>
    private static readonly Dictionary<AbilityType, CharacterAbilityData> abilities =
        new Dictionary<AbilityType, CharacterAbilityData>();

    public static CharacterAbilityData Ability(AbilityType type)
    {
        CharacterAbilityData data;
        if (abilities.TryGetValue(type, out data))
            return data;

        // The path comes from the enum name, as in "Abilities/Strength"; a missing file throws.
        var path = "Abilities/" + type;
        var text = Resources.Load<TextAsset>(path);
        if (text == null)
            throw new Exception("can't find ability data " + path);

        var json = JsonMapper.ToObject(text.text);
        data = ScriptableObject.CreateInstance<CharacterAbilityData>();
        data.name = type.ToString();
        data.title = (string)json["title"];
        data.description = (string)json["description"];
        data.smallWord = (string)json["smallWord"];

        var price = json["price"];
        data.price = new int[price.Count];
        for (int i = 0; i < price.Count; i++)
            data.price[i] = (int)price[i].ToFloat();

        var value = json["value"];
        data.value = new float[value.Count];
        for (int i = 0; i < value.Count; i++)
            data.value[i] = value[i].ToFloat();

        abilities[type] = data;
        return data;
    }

    /// <summary>
    /// The dialog shown before a level, or null when that level has none.
    /// </summary>
    public static DialogData Dialog(int level)
    {
        // A level with no Dialogs/LevelN file gets null, which leaves that cell's dialogData
        // empty.
        var text = Resources.Load<TextAsset>("Dialogs/Level" + level);
        if (text == null)
            return null;

        var items = JsonMapper.ToObject(text.text)["dialogItems"];
        var data = ScriptableObject.CreateInstance<DialogData>();
        data.name = "Level" + level;
        data.dialogItems = new DialogItem[items.Count];
        for (int i = 0; i < items.Count; i++)
        {
            var item = items[i];
            // avatarPosition is parsed case-sensitively by name, so an unknown name throws; avatar
            // sprites go through Build's cache, so one name always gives one sprite.
            data.dialogItems[i] = new DialogItem
            {
                replicaKey = (string)item["replicaKey"],
                avatarPosition = (AvatarPosition)Enum.Parse(typeof(AvatarPosition), (string)item["avatarPosition"]),
                avatar = Build.Sprite((string)item["avatar"]),
            };
        }
        return data;
    }
}
