using UnityEngine;
using I2.Loc;

/// <summary>
/// Shows the name of the map the map presenter currently shows, and follows it while the player
/// steps through the maps.
/// </summary>
public class MapNameDisplay : MonoBehaviour {

	public DynamicText mapNameText;

	private Map shownMap;

	public void prepareForVisibility(){
		shownMap = null;
		UpdateName();
	}

	void Update(){
		UpdateName();
	}

	private void UpdateName(){
		Map current = MapManager.Instance.mapPresenter_getCurrentMap();
		if (current != null && current != shownMap){
			shownMap = current;
			mapNameText.SetText(LocalizationManager.GetTermTranslation(current.mapName.Term));
		}
	}
}
