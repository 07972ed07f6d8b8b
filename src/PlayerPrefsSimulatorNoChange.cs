/*
 * Forwards every PlayerPrefsSimulator call directly to Unity's PlayerPrefs, so storage,
 * persistence and defaults are PlayerPrefs's own.
 */
using UnityEngine;


public class PlayerPrefsSimulatorNoChange : PlayerPrefsSimulator {
	void PlayerPrefsSimulator.SetInt (string key, int value) {
		PlayerPrefs.SetInt (key, value);
	}
	void PlayerPrefsSimulator.Save () {
		PlayerPrefs.Save ();
	}
	void PlayerPrefsSimulator.DeleteAll () {
		PlayerPrefs.DeleteAll ();
	}
	bool PlayerPrefsSimulator.HasKey (string key) {
		return PlayerPrefs.HasKey (key);
	}
	float PlayerPrefsSimulator.GetFloat (string key, float defaultValue) {
		return PlayerPrefs.GetFloat (key, defaultValue);
	}
	void PlayerPrefsSimulator.SetFloat (string key, float value) {
		PlayerPrefs.SetFloat (key, value);
	}
	/// <summary>
	/// For a missing key, the one-argument getters return PlayerPrefs's default (0, 0f or an empty
	/// string) without logging.
	/// </summary>
	int PlayerPrefsSimulator.GetInt (string key) {
		return PlayerPrefs.GetInt (key);
	}
	void PlayerPrefsSimulator.DeleteKey (string key) {
		PlayerPrefs.DeleteKey (key);
	}
	string PlayerPrefsSimulator.GetString (string key) {
		return PlayerPrefs.GetString (key);
	}
	string PlayerPrefsSimulator.GetString (string key, string defaultValue) {
		return PlayerPrefs.GetString (key, defaultValue);
	}
	void PlayerPrefsSimulator.SetString (string key, string value) {
		PlayerPrefs.SetString (key, value);
	}
	int PlayerPrefsSimulator.GetInt (string key, int defaultValue) {
		return PlayerPrefs.GetInt (key, defaultValue);
	}
	float PlayerPrefsSimulator.GetFloat (string key) {
		return PlayerPrefs.GetFloat (key);
	}

}
