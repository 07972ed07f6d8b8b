/// <summary>
/// The languages the game is translated to; GetName gives the language name the localization uses.
/// </summary>
public enum TranslatedLanguage {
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
