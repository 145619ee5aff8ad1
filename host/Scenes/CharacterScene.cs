/*
 * Builds the Character scene under a new Canvas. A CharacterScreen gets one Parameter row per
 * AbilityType, in enum order, and each row has a title, five level cells, and buy and info buttons
 * wired to that row's Parameter. The status bar and the InfoWindow follow. All ability data comes
 * from Assets, so the rows and the window share the same objects.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Character scene: one upgrade row per ability, the info window, the status bar and the back
/// button.
/// </summary>
public static class CharacterScene
{
    public static void Build()
    {
        var canvas = global::Build.Ui("Canvas");
        canvas.AddComponent<Canvas>();

        // Enum.GetValues orders the values by their numbers, so parameters[i] and the info
        // window's entries line up by type.
        var types = (AbilityType[])Enum.GetValues(typeof(AbilityType));
        var screen = global::Build.Ui("CharacterScreen", canvas.transform).AddComponent<CharacterScreen>();
        screen.parameters = new Parameter[types.Length];
        for (int i = 0; i < types.Length; i++)
            screen.parameters[i] = BuildParameter(screen.transform, types[i]);
        MenuParts.Button(screen.transform, "BackButton", screen, "OnBackClick", "BACK");

        MenuParts.StatusBar(canvas.transform);
        BuildInfoWindow(canvas.transform, types);
    }

    static Parameter BuildParameter(Transform parent, AbilityType type)
    {
        var row = global::Build.Ui(type.ToString(), parent);
        var parameter = row.AddComponent<Parameter>();
        parameter.abilityType = type;
        parameter.abilityData = Assets.Ability(type);
        parameter.fullCell = global::Build.Sprite("cell-full");
        parameter.emptyCell = global::Build.Sprite("cell-empty");

        global::Build.Text(row.transform, "Title", parameter.abilityData.title);
        // Five cells per row, matching the five level texts in the info window.
        parameter.cells = new Image[5];
        for (int i = 0; i < parameter.cells.Length; i++)
            parameter.cells[i] = global::Build.Image(row.transform, "Cell" + (i + 1), "cell-empty");

        // Both buttons are wired to this row's Parameter, so "click Parameter.OnBuyClick Strength"
        // picks the Strength row by the row object's name.
        parameter.buyButton = global::Build.Button(row.transform, "BuyButton", parameter, "OnBuyClick");
        // The price label starts as "0" on a child of the buy button.
        global::Build.Text(parameter.buyButton.transform, "Price", "0");
        global::Build.Button(row.transform, "InfoButton", parameter, "OnInfoClick");
        return parameter;
    }

    /// <summary>
    /// The info window: SmoothShow fades child 0, whose child 0 is the window itself.
    /// </summary>
    static void BuildInfoWindow(Transform canvas, AbilityType[] types)
    {
        var infoObject = global::Build.Ui("InfoWindow", canvas);
        var info = infoObject.AddComponent<InfoWindow>();
        var content = MenuParts.Fading(infoObject, "Content", false);
        var window = global::Build.Image(content, "Window", "info-window").transform;

        info.header = global::Build.Text(window, "Header", "");
        info.description = global::Build.Text(window, "Description", "");
        info.abilitiesDescriptions = new Text[5];
        for (int i = 0; i < info.abilitiesDescriptions.Length; i++)
            info.abilitiesDescriptions[i] = global::Build.Text(window, "Level" + (i + 1), "");

        // Indexing by (int)type needs the enum values to run from 0 to Length-1; any other value
        // would fall outside the array.
        info.abilitesData = new CharacterAbilityData[types.Length];
        foreach (var type in types)
            info.abilitesData[(int)type] = Assets.Ability(type);
        MenuParts.Button(window, "OKButton", info, "OnOKClick", "OK");
    }
}
