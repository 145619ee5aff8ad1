/*
 * Lets the player pick a language without applying it at once. Show copies the current I2
 * Localization language into a pending value, the localization button flips it between Russian and
 * English and relabels the text, and only Save applies it; Close and Cancel just fade out.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanel : MonoBehaviour
{

    public Text localization;

    SmoothShow smoothShow;
    string neededLocalization;

    void Awake()
    {
        smoothShow = GetComponent<SmoothShow>();
    }

    public void Show()
    {

        smoothShow.Show(true);
        neededLocalization = I2.Loc.LocalizationManager.CurrentLanguage;
        UpdateLocalizationText();

    }

    public void OnCloseClick()
    {
        smoothShow.Show(false);
    }

    public void OnCancelClick()
    {
        smoothShow.Show(false);
    }

    public void OnSaveClick()
    {

        smoothShow.Show(false);

        if (I2.Loc.LocalizationManager.CurrentLanguage != neededLocalization)
        {
            I2.Loc.LocalizationManager.CurrentLanguage = neededLocalization;
        }
    }

    public void UpdateLocalizationText()
    {
        // Only Russian and English are handled; any other value throws, including when Show runs
        // while a different language is active.
        switch (neededLocalization)
        {
            case "Russian": localization.text = "RUSSIAN"; break;
            case "English": localization.text = "ENGLISH"; break;
            default: throw new System.Exception();
        }
    }

    public void OnLocalizationClick()
    {
        switch (neededLocalization)
        {
            case "Russian": neededLocalization = "English"; break;
            case "English": neededLocalization = "Russian"; break;
            default: throw new System.Exception();
        }

        UpdateLocalizationText();
    }
}
