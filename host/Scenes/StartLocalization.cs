using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Start scene's I2 localization components, as the scene file holds them: language buttons
/// and dropdowns and a greeting label on the settings panel, and the global parameters and the
/// culture switch beside the menu.
/// </summary>
public static class StartLocalization
{
    public static void Build(Transform settingsContent, Transform menu)
    {
        LanguageButton(settingsContent, "English", "Language/English");
        LanguageButton(settingsContent, "Russian", "Language/Russian");

        // Lists the language names themselves; picking one switches to it.
        Dropdown(settingsContent, "LanguageDropdown").gameObject.AddComponent<SetLanguageDropdown>();

        // Lists the languages by their translated names.
        var names = Dropdown(settingsContent, "LanguageNames").gameObject.AddComponent<LocalizeDropdown>();
        names._Terms.Add("Language/English");
        names._Terms.Add("Language/Russian");

        var greeting = global::Build.Text(settingsContent, "Greeting", "Hello, Ninja!").gameObject;
        var parameters = greeting.AddComponent<LocalizationParamsManager>();
        parameters._Params.Add(new LocalizationParamsManager.ParamValue { Name = "PLAYER", Value = "Ninja" });
        greeting.AddComponent<Localize>().mTerm = "Settings/Greeting";

        // Kept beside the menu, so the global parameters stay registered while the scene lives.
        // RegisterGlobalParameters itself fills no parameter, so no label shows {[VERSION]}.
        var globals = global::Build.Obj("GlobalParameters", menu);
        globals.AddComponent<RegisterGlobalParameters>();
        globals.AddComponent<AutoChangeCultureInfo>();
    }

    static void LanguageButton(Transform parent, string language, string term)
    {
        var go = global::Build.Ui(language, parent);
        var setLanguage = go.AddComponent<SetLanguage>();
        setLanguage._Language = language;
        go.AddComponent<Image>().sprite = global::Build.Sprite("button");
        global::Build.Wire(go.AddComponent<Button>(), setLanguage, "ApplyLanguage");
        var label = global::Build.Text(go.transform, "Label", language);
        label.gameObject.AddComponent<Localize>().mTerm = term;
    }

    /// <summary>
    /// A Dropdown whose caption child shows the chosen option.
    /// </summary>
    static Dropdown Dropdown(Transform parent, string name)
    {
        var go = global::Build.Ui(name, parent);
        go.AddComponent<Image>().sprite = global::Build.Sprite("dropdown");
        var dropdown = go.AddComponent<Dropdown>();
        dropdown.captionText = global::Build.Text(go.transform, "Label", "");
        return dropdown;
    }
}
