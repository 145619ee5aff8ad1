// Replaces the missing Localize component of the I2 Localization library: a small replacement
// written for this project. It writes its term's translation, parameters filled, into the Text on
// its object.
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    [AddComponentMenu("I2/Localization/I2 Localize")]
    public class Localize : MonoBehaviour
    {
        public string mTerm;

        /// <summary>
        /// The language last written, so a repeated unforced OnLocalize does nothing.
        /// </summary>
        string lastLocalizedLanguage;

        void OnEnable()
        {
            OnLocalize();
        }

        public void OnLocalize(bool Force = false)
        {
            // An inactive label is skipped and forgets what it showed, so OnEnable rewrites it.
            if (!enabled || gameObject == null || !gameObject.activeInHierarchy)
            {
                lastLocalizedLanguage = null;
                return;
            }
            if (string.IsNullOrEmpty(mTerm))
                return;

            string language = LocalizationManager.CurrentLanguage;
            if (!Force && language == lastLocalizedLanguage)
                return;

            var label = GetComponent<Text>();
            string translation = LocalizationManager.GetTermTranslation(mTerm, LocalizationManager.IsRight2Left);
            // A missing term leaves the text as the scene wrote it.
            if (label == null || translation == null)
                return;

            LocalizationManager.ApplyLocalizationParams(ref translation, gameObject);
            label.text = translation;
            lastLocalizedLanguage = language;
        }
    }
}
