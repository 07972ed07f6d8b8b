// Stands in for UnityEngine's Application, Screen, QualitySettings, Resources and Debug.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Fixed desktop values stand in for the running player: not editor, not mobile, always
	/// playing, a 1920 by 1080 screen at 96 dpi. Unlike Unity's, platform and persistentDataPath
	/// can be set, and log calls go to Engine.Output with a level prefix.
	/// </summary>
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WP8Player, Switch }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class Application
	{
		static string dataPath;

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static bool isMobilePlatform => false;
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;

		/// From the host's setting, else the environment variable GAME_DATA_PATH, else a folder in the temp folder.
		public static string persistentDataPath
		{
			get { return dataPath ?? Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "onebutton-game-data"); }
			set { dataPath = value; }
		}

		/// <summary>
		/// Unity's Quit ends the player; this one only saves PlayerPrefs and sets
		/// Engine.QuitRequested.
		/// </summary>
		public static void Quit() { PlayerPrefs.Save(); Engine.QuitRequested = true; }
		public static void LoadLevel(string name) { SceneManager.LoadScene(name); }
		public static void LoadLevel(int index) { SceneManager.LoadScene(index); }
	}

	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
		public static float dpi => 96f;
		public static bool fullScreen { get; set; } = true;
		public static bool lockCursor { get; set; }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
	}

	public static class Resources
	{
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1f };
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Output("Log: " + message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Engine.Output("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Engine.Output("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception e) { Engine.Output("Exception: " + e); }
	}
}
