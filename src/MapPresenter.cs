using UnityEngine;

/// <summary>
/// The map carousel on map select. Left/right step through the current mode's maps in MapManager;
/// the maps are prepared for presenting the first time a mode is shown.
/// </summary>
public class MapPresenter : MenuItemInterface {

	public FocusGuardianNormal focusGuardian;
	public MapManager mapManager;
	public OptionCirclerButon buttonLeft;
	public OptionCirclerButon buttonRight;
	/// <summary>
	/// Share of the screen height the presented map occupies, for its rail meshes.
	/// </summary>
	public float percentageOfScreenHeight = 0.5f;

	public MapManager MapManagerCopy {
		get { return mapManager; }
	}

	/// <summary>
	/// Prepares the maps at once: a game started without map select (the tutorial) still asks for
	/// the presented map.
	/// </summary>
	public override void CustomStart(){
		buttonLeft.CustomStart();
		buttonRight.CustomStart();
		mapManager.prepareForMapPresentations(percentageOfScreenHeight);
		initializeForCurrentMode();
	}

	public void initializeForCurrentMode(){
		mapManager.initializeForCurrentPresentingMode();
		UpdatePaidVersionBackground();
	}

	/// <summary>
	/// Input is ignored unless the focus guardian is active. Both directions wrap.
	/// </summary>
	public void ButtonPressed(bool isLeftButton){
		if (!focusGuardian.activated){
			return;
		}
		if (isLeftButton){
			buttonLeft.Activated();
			mapManager.MapPresenterPreviousMap();
			AudioManager.Instance.PreviousMapRequestedInMapMenu();
		} else {
			buttonRight.Activated();
			mapManager.MapPresenterNextMap();
			AudioManager.Instance.NextMapRequestedInMapMenu();
		}
		UpdatePaidVersionBackground();
	}

	private void UpdatePaidVersionBackground(){
		mapManager.MapPresenter_ShowOrHideOnlyAvailableInPaidVersionBackground(CurrentlySelectedMapIsNotAvailableBecauseOfAdSupport());
	}

	public bool RandomMapSelected(){
		return mapManager.mapPresenter_getCurrentMap().RepresentsRandomMap;
	}

	public string getCurrentMapIdentifier(){
		return mapManager.mapPresenter_getCurrentMap().nameIdentifier;
	}

	/// <summary>
	/// False while no map is presented yet.
	/// </summary>
	public bool CurrentlySelectedMapIsNotAvailableBecauseOfAdSupport(){
		Map current = mapManager.mapPresenter_getCurrentMap();
		return current != null && current.IsOnlyAvailableInPaid() && AdvertisementManager.GetInstance().GameIsCurrentlyAdSupported();
	}

	public override void OnHover(bool isOver){
		if (isOver){
			focusGuardian.hoverStartOnMenuItem_Call(this);
		} else {
			focusGuardian.hoverEndOnMenuItem_Call(this);
		}
	}

	public override void getFocus(bool duringPreperation){
		if (!hasFocus && !duringPreperation && focusGuardian.activated){
			AudioManager.Instance.ButtonGainingFocus(this);
		}
		buttonLeft.getFocus();
		buttonRight.getFocus();
		hasFocus = true;
	}

	public override void looseFocus(){
		buttonLeft.looseFocus();
		buttonRight.looseFocus();
		hasFocus = false;
	}

	public override void handleKeyCodeInput(KeyCode key){
		if (key == KeyCode.RightArrow){
			ButtonPressed(false);
		} else if (key == KeyCode.LeftArrow){
			ButtonPressed(true);
		}
	}

	public override bool IsActive {
		get { return true; }
	}
}
