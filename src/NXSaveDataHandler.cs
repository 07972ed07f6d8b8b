/*
 * Unity component for the NX platform that registers itself as the static instance in Setup. On a
 * live NX platform it survives scene loads and routes PlayerPrefsWrapper to a file-backed
 * simulator. Load and file checks report false, and save serializes text into an in-memory buffer.
 */
using System;
using System.IO;
using UnityEngine;

public class NXSaveDataHandler : MonoBehaviour
{
	private const string mountName = "saveData";
			
	private string saveDataPath = "saveData:/";

	private const int journalSaveDataSize = 32768;

	private const int loadBufferSize = 32768;

	public static NXSaveDataHandler instance;

	private static bool alreadyMountedSuccesfully;

	private static string desiredUserLanguage = string.Empty;

	private const string NXhasDeterminedLanguageOnFirstBootupSaveKey = "NXhasDeterminedLanguageOnFirstBootup";

	public static string GedDesiredUserLanguage()
	{
		return desiredUserLanguage;
	}

	public void Setup()
	{
		instance = this;
		// Only the live platform keeps the object across scenes and installs the simulator;
		// SetupLanguageChoice runs either way.
		if (PlatformHelper.IsLiveNXPlatform())
		{
			UnityEngine.Object.DontDestroyOnLoad(base.transform.gameObject);
			initialize();
			PlayerPrefsWrapper.SetPlayerPrefsSimulator(new PlayerPrefsSimulatorFileNX());
		}
		SetupLanguageChoice();
	}

	public void initialize()
	{
		return;
	}

	private void OnDestroy()
	{
		return;
	}

	public static bool HasAlreadyMountedSuccesfully()
	{
		return alreadyMountedSuccesfully;
	}

	public void save(string dataToSave, string filename)
	{
		string filePath = saveDataPath + filename;
		// BinaryWriter writes the string with a length prefix; the stream starts with 32768 bytes
		// of capacity and grows if needed.
		using (MemoryStream memoryStream = new MemoryStream(journalSaveDataSize))
		{
			new BinaryWriter(memoryStream).Write(dataToSave);
			memoryStream.Close();
			byte[] buffer = memoryStream.GetBuffer();
		}
	}

	/// <summary>
	/// Returns false without changing outputData.
	/// </summary>
	public bool load(ref string outputData, string filename)
	{
		return false;
	}

	internal bool FileAccessible(string filename)
	{
		return false;
	}

	private void SetupLanguageChoice()
	{
		return;
	}
}
