using UnityEngine;

/// <summary>
/// Scene 0: the object that moves on to scene 1, and the save data handler it sets up first (on the
/// console it stays for the whole run and holds the settings).
/// </summary>
public static class IntroScene
{
	public static void Build()
	{
		var intro = new GameObject("LoadIntroScene").AddComponent<LoadIntroScene>();
		intro.saveDataHandler = new GameObject("NXSaveDataHandler").AddComponent<NXSaveDataHandler>();
	}
}
