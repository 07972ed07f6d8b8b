using System;

public static class LocalizationHelper {

	/// <summary>
	/// The languages offered in the language option, named like TranslatedLanguage.
	/// </summary>
	public enum RailsLanguage {
		English,
		German,
		Arabic,
		ChineseSimplified,
		ChineseTraditional,
		Dutch,
		French,
		Hindi,
		Italian,
		Japanese,
		Korean,
		PortugueseBrazil,
		Russian,
		SpanishMexiko,
		SpanishSpain
	}

	public static string LanguageEnumToLanguageIdentifier(RailsLanguage language) {
		return ((TranslatedLanguage)Enum.Parse(typeof(TranslatedLanguage), language.ToString())).GetName();
	}
}
