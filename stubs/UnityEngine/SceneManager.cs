// Stands in for UnityEngine.SceneManagement: scenes registered by the host, loaded on the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
		public bool IsValid() => name != null;
	}

	public static class SceneManager
	{
		static readonly Dictionary<int, string> names = new Dictionary<int, string>();
		static readonly Dictionary<string, int> indices = new Dictionary<string, int>();
		static Scene active;
		static AsyncOperation loading;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() => active;
		public static int sceneCountInBuildSettings => names.Count;

		public static void LoadScene(int buildIndex, LoadSceneMode mode = LoadSceneMode.Single)
		{
			if (!names.TryGetValue(buildIndex, out string name))
			{
				Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded because it has not been added to the build settings");
				return;
			}
			Engine.sceneToLoad = (new Scene { name = name, buildIndex = buildIndex }, mode);
		}

		public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
		{
			if (!indices.TryGetValue(name, out int index))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			LoadScene(index, mode);
		}

		public static AsyncOperation LoadSceneAsync(int buildIndex, LoadSceneMode mode = LoadSceneMode.Single)
		{
			LoadScene(buildIndex, mode);
			// A scene that is not registered still gets an operation here, left pending until some
			// later scene becomes active; Unity returns null instead.
			return loading = new AsyncOperation();
		}

		public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
		{
			LoadScene(name, mode);
			return loading = new AsyncOperation();
		}

		internal static void Register(int buildIndex, string name)
		{
			names[buildIndex] = name;
			indices[name] = buildIndex;
		}

		internal static void SetActive(Scene s)
		{
			active = s;
			if (loading != null) { loading.isDone = true; loading.progress = 1f; loading = null; }
		}
		internal static void RaiseLoaded(Scene s, LoadSceneMode mode) { sceneLoaded?.Invoke(s, mode); }

		internal static void Reset()
		{
			names.Clear();
			indices.Clear();
			active = default;
			loading = null;
			sceneLoaded = null;
		}
	}
}
