/// <summary>
/// Maps a TranslatedLanguage to its name by indexing names with the enum value, so both must keep
/// the same order.
/// </summary>
public static class TranslatedLanguageExtensions {

	private static readonly string[] names = {
		"English", "German", "Arabic", "Chinese (Simplified)", "Chinese (Traditional)", "Dutch", "French", "Hindi",
		"Italian", "Japanese", "Korean", "Portuguese (Brazil)", "Russian", "Spanish (Mexico)", "Spanish (Spain)"
	};

	public static string GetName(this TranslatedLanguage language) {
		return names[(int)language];
	}
}
