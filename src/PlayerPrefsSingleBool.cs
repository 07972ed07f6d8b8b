/*
 * Caches one boolean under a key, stored as the int 1 or 0 through PlayerPrefsWrapper, and saves
 * on every change.
 */
using System.IO.Pipes;
using Rewired;
using UnityEngine;
using UnityEngine.Profiling;


public class PlayerPrefsSingleBool {


	private bool singleBool;
	private string key;
	/// <summary>
	/// A missing key is written and saved right away with the default, so later instances read the
	/// stored value.
	/// </summary>
	public PlayerPrefsSingleBool(string key, bool valueIfNotYetSaved) {
		this.key = key;
		if (PlayerPrefsWrapper.HasKey (key)) {
			// Any stored value other than 1 reads as false.
			singleBool = PlayerPrefsWrapper.GetInt(key) == 1;
		} else {
			SetValue (valueIfNotYetSaved);
		}
	}

	public bool GetValue() {
		return singleBool;
	}

	public void SetValue(bool newValue) {
		singleBool = newValue;
		if (singleBool) {
			PlayerPrefsWrapper.SetInt (key, 1);
			PlayerPrefsWrapper.Save ();
		} else {
			PlayerPrefsWrapper.SetInt (key, 0);
			PlayerPrefsWrapper.Save ();
		}
	}

}
