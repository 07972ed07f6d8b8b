using UnityEngine;

/// <summary>
/// Scene 0: only the object that moves on to scene 1.
/// </summary>
public static class IntroScene
{
	public static void Build()
	{
		new GameObject("LoadIntroScene").AddComponent<LoadIntroScene>();
	}
}
