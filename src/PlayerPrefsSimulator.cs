/// <summary>
/// A settings store with the calls of Unity's PlayerPrefs; PlayerPrefsWrapper forwards to the current one.
/// </summary>
public interface PlayerPrefsSimulator {
	void SetInt (string key, int value);
	int GetInt (string key);
	int GetInt (string key, int defaultValue);
	void SetFloat (string key, float value);
	float GetFloat (string key);
	float GetFloat (string key, float defaultValue);
	void SetString (string key, string value);
	string GetString (string key);
	string GetString (string key, string defaultValue);
	bool HasKey (string key);
	void DeleteKey (string key);
	void DeleteAll ();
	void Save ();
}
