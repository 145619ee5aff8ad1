/*
 * Carries one term and text in a source language, target language codes and their results.
 */
namespace I2.Loc
{
	public struct TranslationRequest
	{
		public string Term, Text;
		public string LanguageCode;
		public string[] TargetLanguagesCode;
		public string[] Results;
	}
}
