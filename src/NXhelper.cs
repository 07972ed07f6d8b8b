using UnityEngine;

/// <summary>
/// Console helper: tells whether the console sits in its dock.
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
	/// The console SDK's operation mode is not part of this build, so only the console could be
	/// docked and off the console it never is.
	/// </summary>
	public bool IsInNXdockedMode() {
		return false;
	}
}
