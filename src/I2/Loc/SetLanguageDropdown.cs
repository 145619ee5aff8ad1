/*
 * Fills a Dropdown with all available languages whenever it is enabled, selects the current
 * language, and sets the current language from the option text the user picks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
	[AddComponentMenu("I2/Localization/SetLanguage Dropdown")]
	public class SetLanguageDropdown : MonoBehaviour
	{
        void OnEnable()
        {
            var dropdown = GetComponent<Dropdown>();
            if ( dropdown == null)
                return;

            string CurrentLanguage = LocalizationManager.CurrentLanguage;

            // Updates sources first when none exist, so the language list has something to read.
            if (LocalizationManager.Sources.Count == 0)
                LocalizationManager.UpdateSources();

            var list = LocalizationManager.GetAllLanguages(true);
            dropdown.ClearOptions();
            dropdown.AddOptions(list);
            dropdown.value = list.IndexOf(CurrentLanguage);
            // Removing the handler before adding it keeps repeated enables from stacking duplicate
            // handlers.
            dropdown.onValueChanged.RemoveListener(OnValueChanged);
            dropdown.onValueChanged.AddListener(OnValueChanged);
        }

        void OnValueChanged( int index )
        {
            var dropdown = GetComponent<Dropdown>();
            if (index < 0)
            {
                index = 0;
                dropdown.value = index;
            }
            LocalizationManager.CurrentLanguage = dropdown.options[index].text;
        }
	}
}
