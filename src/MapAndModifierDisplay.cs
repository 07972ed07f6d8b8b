using UnityEngine;

/// <summary>
/// Holds the map name and the rule modifier display shown together on map select in Play.
/// </summary>
public class MapAndModifierDisplay : MonoBehaviour {

	public MapNameDisplay mapNameDisplay;
	public ModifierDisplay modifierDisplay;

	/// <summary>
	/// The texts are filled once here; the animation controller refreshes them whenever the screen
	/// appears.
	/// </summary>
	public void CustomStart(){
		mapNameDisplay.prepareForVisibility();
		modifierDisplay.prepareForVisibility();
	}
}
