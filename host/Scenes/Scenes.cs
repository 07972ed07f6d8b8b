using UnityEngine;

/// <summary>
/// The game's scenes as the build settings list them; each builder makes its scene's objects.
/// </summary>
public static class Scenes
{
	public static void RegisterAll(bool noLoadingScreen)
	{
		Engine.RegisterScene(0, "IntroScene", IntroScene.Build);
		Engine.RegisterScene(1, "LoadingScene", noLoadingScreen ? (System.Action)LoadingScene.BuildWithoutLoadingScreen : LoadingScene.Build);
		Engine.RegisterScene(2, "PreloadingScene", MainScene.Build);
	}
}
