using System;

/// <summary>
/// Bools and int arrays on top of PlayerPrefsWrapper: a bool is the int 1 or 0, an int array a
/// comma separated string under the same key.
/// </summary>
public static class PlayerPrefsX {

	public static void SetBool(string key, bool value) {
		PlayerPrefsWrapper.SetInt (key, value ? 1 : 0);
	}

	public static bool GetBool(string key) {
		return PlayerPrefsWrapper.GetInt (key) == 1;
	}

	public static bool GetBool(string key, bool defaultValue) {
		return PlayerPrefsWrapper.GetInt (key, defaultValue ? 1 : 0) == 1;
	}

	public static void SetIntArray(string key, int[] intArray) {
		PlayerPrefsWrapper.SetString (key, string.Join (",", intArray));
	}

	/// <summary>
	/// A missing key or an unreadable entry gives an empty array.
	/// </summary>
	public static int[] GetIntArray(string key) {
		string stored = PlayerPrefsWrapper.GetString (key, string.Empty);
		if (stored.Length == 0) {
			return new int[0];
		}
		try {
			return Array.ConvertAll (stored.Split (','), int.Parse);
		} catch (FormatException) {
			return new int[0];
		}
	}
}
