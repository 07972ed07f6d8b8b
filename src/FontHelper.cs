using UnityEngine;

public static class FontHelper {

	/// <summary>
	/// The font to draw the current language with. Every language is drawn with the label's own
	/// font here: no font for other scripts ships with the game code, so bold and italic have
	/// nothing to choose from.
	/// </summary>
	public static Font GetFontForCurrentLanguage(Font originalFont, bool useBoldForNonstandardFonts, bool useItalicForNonstandardFonts) {
		return originalFont;
	}
}
