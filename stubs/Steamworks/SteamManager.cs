// Stands in for Steamworks.NET's SteamManager: whether the Steam client is there (false unless the
// host or a test sets Initialized), and the per-frame pump that delivers Steam's callbacks.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	private static bool initialized;
	private static SteamManager pump;

	static SteamManager() {
		Engine.Resetting += () => {
			initialized = false;
			pump = null;
		};
	}

	/// <summary>Host or test only sets it; setting true also makes the object that runs the callbacks each frame (again after Engine.Reset).</summary>
	public static bool Initialized {
		get { return initialized; }
		set {
			initialized = value;
			if (value && (pump == null || !UnityEngine.Engine.behaviours.Contains(pump))) {
				GameObject go = new GameObject("SteamManager");
				DontDestroyOnLoad(go);
				pump = go.AddComponent<SteamManager>();
			}
		}
	}

	void Update() {
		Steamworks.SteamAPI.RunCallbacks();
	}
}
