using UnityEngine;

/// <summary>
/// The loading placeholder and the Start button share one place: the placeholder shows until the
/// game or menu has loaded, then the Start button takes over.
/// </summary>
public class LoadingDescriptionButtonCombiner : MonoBehaviour {

	public GameObject loadingPlaceholder;
	public GameObject startButton;

	public void resetToLoadingState(){
		loadingPlaceholder.SetActive(true);
		startButton.SetActive(false);
	}

	public void activateStartButton(){
		loadingPlaceholder.SetActive(false);
		startButton.SetActive(true);
	}
}
