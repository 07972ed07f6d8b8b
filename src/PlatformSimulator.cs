using UnityEngine;

/// <summary>
/// Lets a desktop build behave like another platform where the menus ask for it; pretendToBeiOS
/// shows the iOS remove-ads screen.
/// </summary>
public class PlatformSimulator : MonoBehaviour {

	public bool pretendToBeiOS = false;

	private static PlatformSimulator instance;

	public void CustomStart() {
		instance = this;
	}

	/// <summary>
	/// Before CustomStart, a simulator that pretends nothing.
	/// </summary>
	public static PlatformSimulator getInstance() {
		if (instance == null) {
			instance = new GameObject ("PlatformSimulator").AddComponent<PlatformSimulator> ();
		}
		return instance;
	}
}
