/*
 * Drives the Start scene's settings panel through host commands and checks that the I2
 * localization labels, dropdowns, parameters, LocalizedString, ScriptLocalization and thread
 * culture all follow the current language. The tests that switch language first open the settings
 * panel with OpenSettings, and several read the scene text back through Show. The nested
 * VersionParameter is added to the static LocalizationManager.ParamManagers list by one test, and
 * Dispose strips it so that later tests start without it.
 */
using System.Globalization;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The I2 localization components of the Start scene, driven as a player drives them.
/// </summary>
public class LocalizationTests : HostTest
{
    /// <summary>
    /// Answers only the VERSION parameter, with 1.2, and returns null for every other name.
    /// </summary>
    class VersionParameter : ILocalizationParamsManager
    {
        public string GetParameterValue(string name) => name == "VERSION" ? "1.2" : null;
    }

    public override void Dispose()
    {
        // ParamManagers is static and outlives the test, so any VersionParameter a test added is
        // removed here before the base teardown runs.
        LocalizationManager.ParamManagers.RemoveAll(m => m is VersionParameter);
        base.Dispose();
    }

    static string Show() => Host.Execute("show");

    static void OpenSettings() => Run("click StartMenu.OnSettingsClick", "wait 0.5");

    static Dropdown Dropdown(string name) => GameObject.Find(name).GetComponent<Dropdown>();

    [Fact]
    public void SettingsPanelSaveSwitchesLabels()
    {
        OpenSettings();
        Assert.Contains("Localization text=\"ENGLISH\"", Show());
        // The Localization click only flips the panel's own label. START stays in English until
        // Save applies the choice.
        Run("click SettingsPanel.OnLocalizationClick");
        Assert.Contains("Localization text=\"RUSSIAN\"", Show());
        Assert.Contains("StartButton/Label text=\"START\"", Show());

        Run("click SettingsPanel.OnSaveClick", "wait 0.5");
        Assert.Equal("Russian", LocalizationManager.CurrentLanguage);
        Assert.Contains("StartButton/Label text=\"СТАРТ\"", Show());
        Assert.Contains("SettingsButton/Label text=\"НАСТРОЙКИ\"", Show());
    }

    [Fact]
    public void SetLanguageButtonSwitchesLanguage()
    {
        OpenSettings();
        // ApplyLanguage switches the language at once, with no Save step.
        Run("click SetLanguage.ApplyLanguage Russian");
        Assert.Equal("Russian", LocalizationManager.CurrentLanguage);
        var show = Show();
        Assert.Contains("Content/Title text=\"НАСТРОЙКИ\"", show);
        Assert.Contains("Content/Russian/Label text=\"Русский\"", show);

        Run("click SetLanguage.ApplyLanguage English");
        Assert.Contains("Content/Title text=\"SETTINGS\"", Show());
    }

    [Fact]
    public void SetLanguageDropdownListsAndSwitchesLanguages()
    {
        OpenSettings();
        var dropdown = Dropdown("LanguageDropdown");
        // The options are listed in the order English, Russian, so index 1, picked below, is
        // Russian.
        Assert.Equal(new[] { "English", "Russian" }, dropdown.options.Select(o => o.text));
        Assert.Contains("LanguageDropdown/Label text=\"English\"", Show());

        Run("pick LanguageDropdown 1", "wait 0.1");
        Assert.Equal("Russian", LocalizationManager.CurrentLanguage);
        Assert.Contains("StartButton/Label text=\"СТАРТ\"", Show());
    }

    [Fact]
    public void LocalizeDropdownOptionsFollowLanguage()
    {
        OpenSettings();
        var dropdown = Dropdown("LanguageNames");
        Assert.Equal(new[] { "English", "Russian" }, dropdown.options.Select(o => o.text));

        Run("click SetLanguage.ApplyLanguage Russian");
        // After the language switch, the same dropdown's options now read in Russian.
        Assert.Equal(new[] { "Английский", "Русский" }, dropdown.options.Select(o => o.text));
        Assert.Contains("LanguageNames/Label text=\"Английский\"", Show());
    }

    [Fact]
    public void GreetingFillsItsParameter()
    {
        OpenSettings();
        Run("click SetLanguage.ApplyLanguage Russian");
        // The PLAYER parameter already shows Ninja before the test sets any value.
        Assert.Contains("Greeting text=\"Привет, Ninja!\"", Show());

        // Setting the parameter on the component changes the shown text without any language
        // change.
        GameObject.Find("Greeting").GetComponent<LocalizationParamsManager>().SetParameterValue("PLAYER", "Kenji");
        Assert.Contains("Greeting text=\"Привет, Kenji!\"", Show());
    }

    [Fact]
    public void GlobalParametersRegisterWhileEnabled()
    {
        var global = UnityEngine.Object.FindObjectsOfType<RegisterGlobalParameters>().Single();
        Assert.Contains(global, LocalizationManager.ParamManagers);

        global.gameObject.SetActive(false);
        Assert.DoesNotContain(global, LocalizationManager.ParamManagers);
        global.gameObject.SetActive(true);
        // Single proves that re-enabling registers the component exactly once, with no duplicate
        // entry.
        Assert.Single(LocalizationManager.ParamManagers, m => m == (ILocalizationParamsManager)global);
    }

    [Fact]
    public void LocalizedStringTranslatesWhenConverted()
    {
        // Supplies the VERSION parameter that the Settings/Version term fills in as 1.2.
        LocalizationManager.ParamManagers.Add(new VersionParameter());
        LocalizedString version = "Settings/Version";
        // The implicit conversion translates at the moment it runs, so converting the same
        // LocalizedString after the switch below yields the Russian text.
        string text = version;
        Assert.Equal("Version 1.2", text);

        OpenSettings();
        Run("click SetLanguage.ApplyLanguage Russian");
        text = version;
        Assert.Equal("Версия 1.2", text);
    }

    [Fact]
    public void ScriptLocalizationGetsDialogLines()
    {
        Assert.Equal("Push crystals of one colour into a line,\nand the level is won.", ScriptLocalization.Get("Dialog/Level1/2"));
        // A term that does not exist gives null.
        Assert.Null(ScriptLocalization.Get("Dialog/Level1/99"));

        OpenSettings();
        Run("click SetLanguage.ApplyLanguage Russian");
        Assert.StartsWith("Учитель", ScriptLocalization.Get("Dialog/Level1/1"));
    }

    [Fact]
    public void AutoChangeCultureInfoFollowsLanguage()
    {
        Assert.Equal("en", CultureInfo.CurrentCulture.Name);

        OpenSettings();
        Run("click SetLanguage.ApplyLanguage Russian");
        // Both the formatting culture and the UI culture move to ru with the language.
        Assert.Equal("ru", CultureInfo.CurrentCulture.Name);
        Assert.Equal("ru", CultureInfo.CurrentUICulture.Name);
    }
}
