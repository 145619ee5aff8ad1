// Replaces the missing LocalizationManager of the I2 Localization library: a small replacement
// written for this project, with only the members the scripts call. The terms come from one CSV
// file, Resources/Localization.csv; the first language column is the default language.
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public delegate void OnLocalizeCallback();

        public static event OnLocalizeCallback OnLocalizeEvent;

        public static List<LanguageSourceData> Sources = new List<LanguageSourceData>();
        public static List<ILocalizationParamsManager> ParamManagers = new List<ILocalizationParamsManager>();

        const string TermsFile = "Localization";

        // Language codes written right to left.
        static readonly HashSet<string> rtlCodes = new HashSet<string>
        {
            "ar", "arc", "dv", "fa", "ha", "he", "khw", "ks", "ku", "ps", "ur", "yi"
        };

        static string mCurrentLanguage;
        static string mLanguageCode;
        static bool mChangeCultureInfo;

        public static bool IsRight2Left
        {
            get
            {
                InitializeIfNeeded();
                return IsRTL(mLanguageCode);
            }
        }

        public static string CurrentLanguage
        {
            get
            {
                InitializeIfNeeded();
                return mCurrentLanguage;
            }
            set
            {
                InitializeIfNeeded();
                // A language the terms do not hold is ignored.
                string language = GetSupportedLanguage(value);
                if (!string.IsNullOrEmpty(language) && language != mCurrentLanguage)
                {
                    SelectLanguage(language);
                    LocalizeAll(true);
                }
            }
        }

        /// <summary>
        /// Reloads the terms file. The current language is kept when the file still holds it,
        /// otherwise the file's first language becomes current.
        /// </summary>
        public static void UpdateSources()
        {
            Sources.Clear();
            var asset = Resources.Load<TextAsset>(TermsFile);
            if (asset != null && !string.IsNullOrEmpty(asset.text))
                Sources.Add(LanguageSourceData.FromCsv(asset.text));

            string language = GetSupportedLanguage(mCurrentLanguage);
            if (string.IsNullOrEmpty(language))
            {
                var all = LoadedLanguages();
                language = all.Count > 0 ? all[0] : null;
            }
            if (language != null)
                SelectLanguage(language);
        }

        static void InitializeIfNeeded()
        {
            if (Sources.Count == 0)
                UpdateSources();
        }

        static void SelectLanguage(string language)
        {
            mCurrentLanguage = language;
            mLanguageCode = GetLanguageCode(language);
            if (mChangeCultureInfo)
                SetCurrentCultureInfo();
        }

        public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true, bool Initialize = true, bool SkipDisabled = true)
        {
            // No language of the terms file is ever disabled, so SkipDisabled changes nothing.
            if (Initialize)
                InitializeIfNeeded();
            if (string.IsNullOrEmpty(Language))
                return false;
            if (AllowDiscartingRegion)
                return GetSupportedLanguage(Language) != null;
            return LoadedLanguages().Contains(Language);
        }

        public static List<string> GetAllLanguages(bool SkipDisabled = true)
        {
            InitializeIfNeeded();
            return LoadedLanguages();
        }

        static List<string> LoadedLanguages()
        {
            var languages = new List<string>();
            foreach (var source in Sources)
            {
                foreach (var name in source.LanguageNames)
                {
                    if (!languages.Contains(name))
                        languages.Add(name);
                }
            }
            return languages;
        }

        /// <summary>
        /// The exact name when the terms hold it, else the first language that matches without
        /// its region ("English (Canada)" finds "English"), else null.
        /// </summary>
        static string GetSupportedLanguage(string Language)
        {
            if (string.IsNullOrEmpty(Language))
                return null;
            var all = LoadedLanguages();
            if (all.Contains(Language))
                return Language;
            string baseName = WithoutRegion(Language);
            return all.Find(name => WithoutRegion(name) == baseName);
        }

        static string WithoutRegion(string language)
        {
            int index = language.IndexOf('(');
            return (index < 0 ? language : language.Substring(0, index)).Trim();
        }

        static string GetLanguageCode(string language)
        {
            foreach (var source in Sources)
            {
                int index = source.GetLanguageIndex(language);
                if (index >= 0)
                    return source.LanguageCodes[index];
            }
            return null;
        }

        static bool IsRTL(string code)
        {
            if (string.IsNullOrEmpty(code))
                return false;
            int dash = code.IndexOf('-');
            return rtlCodes.Contains((dash < 0 ? code : code.Substring(0, dash)).ToLowerInvariant());
        }

        /// <summary>
        /// The translation in the current language, or null when the term is unknown or not
        /// translated. The RTL arguments are accepted for the callers' sake: no letter shaping is
        /// done, since the terms hold no right-to-left language.
        /// </summary>
        public static string GetTermTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true)
        {
            string language = CurrentLanguage;
            foreach (var source in Sources)
            {
                if (source.TryGetTranslation(Term, language, out var translation))
                    return translation;
            }
            return null;
        }

        /// <summary>
        /// Fills each {[NAME]} from the enabled parameter managers on root first, then from the
        /// global ParamManagers; a parameter no manager knows stays as written.
        /// </summary>
        public static void ApplyLocalizationParams(ref string translation, GameObject root)
        {
            if (translation == null)
                return;
            int start = 0;
            while ((start = translation.IndexOf("{[", start)) >= 0)
            {
                int end = translation.IndexOf("]}", start + 2);
                if (end < 0)
                    break;
                string name = translation.Substring(start + 2, end - start - 2);
                string value = GetLocalizationParam(name, root);
                if (value == null)
                {
                    start = end + 2;
                    continue;
                }
                translation = translation.Substring(0, start) + value + translation.Substring(end + 2);
                start += value.Length;
            }
        }

        static string GetLocalizationParam(string name, GameObject root)
        {
            if (root != null)
            {
                foreach (var component in root.GetComponents<MonoBehaviour>())
                {
                    var manager = component as ILocalizationParamsManager;
                    if (manager != null && component.enabled)
                    {
                        string value = manager.GetParameterValue(name);
                        if (value != null)
                            return value;
                    }
                }
            }
            foreach (var manager in ParamManagers)
            {
                string value = manager.GetParameterValue(name);
                if (value != null)
                    return value;
            }
            return null;
        }

        /// <summary>
        /// Localizes every active Localize at once (inactive ones catch up in their OnEnable),
        /// then tells the listeners of OnLocalizeEvent.
        /// </summary>
        public static void LocalizeAll(bool Force = false)
        {
            foreach (var localize in Object.FindObjectsOfType<Localize>())
                localize.OnLocalize(Force);
            OnLocalizeEvent?.Invoke();
        }

        /// <summary>
        /// Once enabled, the thread's culture follows the current language's code from now on.
        /// </summary>
        public static void EnableChangingCultureInfo(bool bEnable)
        {
            if (!mChangeCultureInfo && bEnable)
            {
                mChangeCultureInfo = true;
                InitializeIfNeeded();
                SetCurrentCultureInfo();
            }
            mChangeCultureInfo = bEnable;
        }

        static void SetCurrentCultureInfo()
        {
            if (string.IsNullOrEmpty(mLanguageCode))
                return;
            CultureInfo culture;
            try
            {
                culture = CultureInfo.GetCultureInfo(mLanguageCode);
            }
            catch (CultureNotFoundException)
            {
                return;
            }
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }
    }
}
