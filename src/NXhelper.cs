using UnityEngine;

/// <summary>
/// Console helper: whether the console sits in its dock.
/// </summary>
public class NXhelper : MonoBehaviour {

	private static NXhelper instance;

	void Awake() {
		instance = this;
	}

	public static NXhelper GetInstance() {
		if (instance == null) {
			instance = new GameObject ("NXhelper").AddComponent<NXhelper> ();
		}
		return instance;
	}

	/// <summary>
	/// The console SDK that reports the dock is not part of this build: never docked.
	/// </summary>
	public bool IsInNXdockedMode() {
		return false;
	}
}
