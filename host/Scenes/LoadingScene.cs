using UnityEngine;

/// <summary>
/// Scene 1: the loading screen (LoadingScreenMenuController, once it compiles), or for the route
/// without a loading screen StartMainMenuScene, which loads "PreloadingScene" on its third update.
/// </summary>
public static class LoadingScene
{
	public static void Build()
	{
	}

	public static void BuildWithoutLoadingScreen()
	{
		new GameObject("StartMainMenuScene").AddComponent<StartMainMenuScene>();
	}
}
