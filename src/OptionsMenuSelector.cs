using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The options screen holds one page per menu type: the main options and the rule modifiers of
/// Arena, Trails, Rain and Goal. Only the selected page is shown, and each page has its own
/// guardian. pages and guardians are listed in OptionsMenuType order.
/// </summary>
public class OptionsMenuSelector : MonoBehaviour {

	public enum OptionsMenuType {
		MainMenu,
		Arena,
		Trails,
		Rain,
		Goal
	}

	public List<GameObject> pages = new List<GameObject>();
	public List<FocusGuardianNormal> guardians = new List<FocusGuardianNormal>();

	/// <summary>
	/// Every page is switched on, so the items of each page can run their own CustomStart through
	/// their guardian.
	/// </summary>
	public void CustomStart(){
		for (int i = 0; i < pages.Count; i++){
			pages[i].SetActive(true);
		}
	}

	public List<FocusGuardianNormal> getFocusGuardians(){
		return new List<FocusGuardianNormal>(guardians);
	}

	public FocusGuardInterface selectMenuType(OptionsMenuType menuType){
		for (int i = 0; i < pages.Count; i++){
			pages[i].SetActive(i == (int)menuType);
		}
		return guardians[(int)menuType];
	}
}
