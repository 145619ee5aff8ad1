/*
 * Static shortcuts for translating a term from code. Each overload fills in the missing
 * GetTermTranslation arguments: the shortest takes the RTL fix from the current language's
 * direction, and the others default line length to 0 and ignoreNumbers to false.
 */
namespace I2.Loc
{
    public static class ScriptLocalization
    {
        public static string Get(string Term)
        {
            return LocalizationManager.GetTermTranslation(Term, LocalizationManager.IsRight2Left, 0, false);
        }

        public static string Get(string Term, bool FixForRTL)
        {
            return LocalizationManager.GetTermTranslation(Term, FixForRTL, 0, false);
        }

        public static string Get(string Term, bool FixForRTL, int maxLineLengthForRTL)
        {
            return LocalizationManager.GetTermTranslation(Term, FixForRTL, maxLineLengthForRTL, false);
        }

        public static string Get(string Term, bool FixForRTL, int maxLineLengthForRTL, bool ignoreNumbers)
        {
            return LocalizationManager.GetTermTranslation(Term, FixForRTL, maxLineLengthForRTL, ignoreNumbers);
        }

    }
}
