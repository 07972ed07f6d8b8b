/// <summary>
/// The game's settings store: every call goes to the current PlayerPrefsSimulator, which passes
/// straight to Unity PlayerPrefs until another store is set.
/// </summary>
public static class PlayerPrefsWrapper {

	private static PlayerPrefsSimulator playerPrefsSimulator = new PlayerPrefsSimulatorNoChange ();

	public static void SetPlayerPrefsSimulator(PlayerPrefsSimulator newPlayerPrefsSimulator) {
		playerPrefsSimulator = newPlayerPrefsSimulator;
	}

	/// <summary>
	/// Called when a menu screen has completely disappeared, a moment where writing to disk is not noticed.
	/// </summary>
	public static void TriggerSaveDuringMenuTransition() {
		Save ();
	}

	public static void SetInt(string key, int value) {
		playerPrefsSimulator.SetInt (key, value);
	}

	public static int GetInt(string key) {
		return playerPrefsSimulator.GetInt (key);
	}

	public static int GetInt(string key, int defaultValue) {
		return playerPrefsSimulator.GetInt (key, defaultValue);
	}

	public static void SetFloat(string key, float value) {
		playerPrefsSimulator.SetFloat (key, value);
	}

	public static float GetFloat(string key) {
		return playerPrefsSimulator.GetFloat (key);
	}

	public static void SetString(string key, string value) {
		playerPrefsSimulator.SetString (key, value);
	}

	public static string GetString(string key, string defaultValue) {
		return playerPrefsSimulator.GetString (key, defaultValue);
	}

	public static bool HasKey(string key) {
		return playerPrefsSimulator.HasKey (key);
	}

	public static void DeleteAll() {
		playerPrefsSimulator.DeleteAll ();
	}

	public static void Save() {
		playerPrefsSimulator.Save ();
	}
}
