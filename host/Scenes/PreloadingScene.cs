using UnityEngine;

/// <summary>
/// The main scene with the menus and the game; empty until the menus come in.
/// </summary>
public static class PreloadingScene
{
	public static void Build()
	{
	}
}
