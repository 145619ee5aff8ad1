/*
 * Keeps a Dropdown's options in step with the current language by rebuilding them from translated
 * terms in _Terms order. The rebuild runs on start, on enable and on every global localize event,
 * and is skipped while the component or object is inactive or no language is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
	[AddComponentMenu("I2/Localization/Localize Dropdown")]
	public class LocalizeDropdown : MonoBehaviour
    {
		public List<string>	_Terms = new List<string>();

		public void Start()
		{
			LocalizationManager.OnLocalizeEvent += OnLocalize;
			OnLocalize();
		}

		public void OnDestroy ()
		{
			LocalizationManager.OnLocalizeEvent -= OnLocalize;
		}

		void OnEnable()
		{
			OnLocalize ();
		}


		public void OnLocalize()
		{
            if (!enabled || gameObject == null || !gameObject.activeInHierarchy)
                return;

			if (string.IsNullOrEmpty (LocalizationManager.CurrentLanguage))
				return;

			UpdateLocalization ();
		}

        public void UpdateLocalization()
		{
			var Text = GetComponent<Dropdown>();

			if (Text == null)
				return;

			Text.options.Clear();
            foreach (var term in _Terms)
            {
                var Translation = LocalizationManager.GetTermTranslation(term);
                Text.options.Add(new Dropdown.OptionData(Translation));
            }
            // Refreshes the caption, because editing the options list does not update the shown
            // label.
            Text.RefreshShownValue();
        }
	}
}
