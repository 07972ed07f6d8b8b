using System;
using System.IO.Pipes;

using System.Text;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Profiling;

using System.Diagnostics;
using Debug = UnityEngine.Debug;

using System.Net.Sockets;

using System.Threading;
using System.Globalization;

#if UNITY_SWITCH 
using nn.fs;
using nn.hid;
#endif

public class PlayerPrefsSimulatorFileNX : PlayerPrefsSimulator {

	private enum DataType {
		Int,
		String,
		Float
	}

	private const string csvSeperator = ";;;";

	private Dictionary<string, int> allInts;
	private Dictionary<string, string> allStrings;
	private Dictionary<string, float> allFloats;

	private string filename = "SaveData12orbits";

	private NXSaveDataHandler nxSaveDataHandler;

	public PlayerPrefsSimulatorFileNX () {
		System.Globalization.CultureInfo customCulture = (System.Globalization.CultureInfo)System.Threading.Thread.CurrentThread.CurrentCulture.Clone ();      
		customCulture.NumberFormat.NumberDecimalSeparator = ".";     
		System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;   

		SetupSaveDataAccess			 ();
		InitializeDataFromFile 		 ();

	}
		
	private void SetupSaveDataAccess() {
		nxSaveDataHandler = NXSaveDataHandler.instance;
	}


	private bool SaveFileAlreadyExists() {
		try {
			return (nxSaveDataHandler.FileAccessible (filename));
		} catch (Exception exp) {
			Debug.LogError ("unable to tell if save file exists already   " + exp.ToString ());
			return false;
		}
	}



	private void SaveToFile(string content) {
		try {
			nxSaveDataHandler.save (content, filename);
		} catch (Exception exp) {
			Debug.LogError ("unable to save to file   " + exp.ToString ());
		}
	}

	private string[] LoadAllSaveDataFromFile() {
		try {
			string content = string.Empty;
			bool wasSuccessful = nxSaveDataHandler.load (ref content, filename);
			if (wasSuccessful) {
				string[] lines = content.Split( new[] {Environment.NewLine}, StringSplitOptions.None );
				return lines;
			} else {
				return new string[]{ string.Empty };
			}
		} catch (Exception exp) {
			Debug.LogError ("unable to read save file   " + exp.ToString ());
			return new string[]{ string.Empty };
		}
	}

	private string DictionaryToString<TKey, TValue> (Dictionary<TKey, TValue> dict, DataType type) {
		StringBuilder allContent = new StringBuilder ();

		foreach (var item in dict) {
			allContent.AppendLine (item.Key + csvSeperator +
				item.Value + csvSeperator +
				type);
		}
		return allContent.ToString ();
	}


	private void InitializeDataFromFile() {
		allInts = new Dictionary<string, int> ();
		allStrings = new Dictionary<string, string> ();
		allFloats = new Dictionary<string, float> ();
		try {
			if (SaveFileAlreadyExists ()) {
				string[] lines = LoadAllSaveDataFromFile ();
				for (int i = 0; i < lines.Length; i++) {
					string[] items = lines [i].Split (new[] { csvSeperator }, StringSplitOptions.None);
					if (items.Length == 3) {
						if (items [2].Equals (DataType.Float.ToString ())) {
							allFloats [items [0]] = float.Parse (items [1]);
						} else if (items [2].Equals (DataType.Int.ToString ())) {
							allInts [items [0]] = int.Parse (items [1]);
						} else if (items [2].Equals (DataType.String.ToString ())) {
							allStrings [items [0]] = items [1];
						}
					}

				}
			}
		}
		catch (Exception exp) {
			allInts = new Dictionary<string, int> ();
			allStrings = new Dictionary<string, string> ();
			allFloats = new Dictionary<string, float> ();
			Debug.LogError ("could not load save data     " + exp.ToString ());
		}
	}

	private void SaveCurrentDataToFile() {
		StringBuilder allContent = new StringBuilder ();

		allContent.AppendLine (string.Empty);

		allContent.AppendLine (DictionaryToString (allInts, DataType.Int));
		allContent.AppendLine (DictionaryToString (allStrings, DataType.String));
		allContent.AppendLine (DictionaryToString (allFloats, DataType.Float));

		SaveToFile (allContent.ToString());
	}


	void PlayerPrefsSimulator.DeleteAll () {
		allInts.Clear ();
		allStrings.Clear ();
		allFloats.Clear ();
		SaveToFile (string.Empty);
	}
	void PlayerPrefsSimulator.DeleteKey (string key) {
		allInts.Remove (key);
		allStrings.Remove (key);
		allFloats.Remove (key);

	}
	float PlayerPrefsSimulator.GetFloat (string key) {
		if (allFloats.ContainsKey (key)) {
			return allFloats [key];
		} else {
			Debug.LogError ("value not found for key " + key);
			return 0f;
		}
	}
	float PlayerPrefsSimulator.GetFloat (string key, float defaultValue) {
		if (allFloats.ContainsKey (key)) {
			return allFloats [key];
		} else {
			return defaultValue;
		}
	}
	int PlayerPrefsSimulator.GetInt (string key) {
		if (allInts.ContainsKey (key)) {
			return allInts [key];
		} else {
			Debug.LogError ("value not found for key " + key);
			return 0;
		}
	}
	int PlayerPrefsSimulator.GetInt (string key, int defaultValue) {
		if (allInts.ContainsKey (key)) {
			return allInts [key];
		} else {
			return defaultValue;
		}
	}
	string PlayerPrefsSimulator.GetString (string key) {
		if (allStrings.ContainsKey (key)) {
			return allStrings [key];
		} else {
			Debug.LogError ("value not found for key " + key);
			return string.Empty;
		}
	}
	string PlayerPrefsSimulator.GetString (string key, string defaultValue) {
		if (allStrings.ContainsKey (key)) {
			return allStrings [key];
		} else {
			return defaultValue;
		}
	}
	bool PlayerPrefsSimulator.HasKey (string key) {
		return allInts.ContainsKey (key) || allFloats.ContainsKey (key) || allStrings.ContainsKey (key);
	}
	void PlayerPrefsSimulator.Save () {
		SaveCurrentDataToFile ();


	}
	void PlayerPrefsSimulator.SetFloat (string key, float value) {
		allFloats [key] = value;
	}
	void PlayerPrefsSimulator.SetInt (string key, int value) {
		allInts [key] = value;
	}
	void PlayerPrefsSimulator.SetString (string key, string value) {
		allStrings [key] = value;
	}

}
