/*
 * Byte flags for auto-translated text; All sets every bit, so it covers Normal and Touch.
 */
namespace I2.Loc
{
	public enum TranslationFlag : byte
	{
		AutoTranslated_Normal = 1, // 0x01
		AutoTranslated_Touch = 2, // 0x02
		AutoTranslated_All = 255 // 0xFF
	}
}
