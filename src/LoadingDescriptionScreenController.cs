using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The description screen before a game shows the explanation of the chosen mode. Both lists are
/// in MainMenuController.GameModeMenu order, one for Play and one for Practice.
/// </summary>
public class LoadingDescriptionScreenController : MonoBehaviour {

	public List<GameObject> playDescriptions = new List<GameObject>();
	public List<GameObject> practiceDescriptions = new List<GameObject>();

	public void CustomStart(){
		ShowOnly(null);
	}

	public void prepareForVisibility(){
		List<GameObject> descriptions = MainMenuController.Instance.GeneralMode == MainMenuController.GeneralModeMenu.Play ? playDescriptions : practiceDescriptions;
		ShowOnly(descriptions[(int)MainMenuController.Instance.GameModeMenuPart]);
	}

	private void ShowOnly(GameObject description){
		for (int i = 0; i < playDescriptions.Count; i++){
			playDescriptions[i].SetActive(playDescriptions[i] == description);
		}
		for (int i = 0; i < practiceDescriptions.Count; i++){
			practiceDescriptions[i].SetActive(practiceDescriptions[i] == description);
		}
	}
}
