/*
 * Serializable term reference that converts to and from string. Assigning a string stores it as
 * the term, and reading the value translates that term and applies global localization parameters.
 */
using UnityEngine;
using System;

namespace I2.Loc
{
	[Serializable]
	public struct LocalizedString{

        public string   mTerm;
        public bool     mRTL_IgnoreArabicFix;
        public int      mRTL_MaxLineLength;
        public bool     mRTL_ConvertNumbers;

        public static implicit operator string(LocalizedString s) { return s.ToString(); }
        public static implicit operator LocalizedString(string term) { LocalizedString s = new LocalizedString(); s.mTerm = term; return s; }
        public override string ToString()
        {
            // The negations make default false fields request the RTL fix while ignoring numbers.
            string translation = LocalizationManager.GetTermTranslation(mTerm, !mRTL_IgnoreArabicFix, mRTL_MaxLineLength, !mRTL_ConvertNumbers);
            LocalizationManager.ApplyLocalizationParams(ref translation, null);
            return translation;
        }
	}
}
