using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

/// <summary>
/// One player's row on player select: the colour name, the input that drives it and coloured
/// parts. Its parts turn in and out through SimpleTurners; the part flagged as last reports back
/// when it has turned out, and only then does the row return to PlayerSelectScreen's pool.
/// Rows sort by colour ID.
/// </summary>
public class PlayerIndicator2 : MonoBehaviour, System.IComparable<PlayerIndicator2> {

	public List<SimpleTurner> turningParts = new List<SimpleTurner>();
	public float delayBetweenParts = 0.05f;
	public List<RageSpline> coloredParts = new List<RageSpline>();
	public DynamicText colorNameLabel;
	public DynamicText inputLabel;
	public float positionMoveDuration = 0.2f;

	private SingleButtonInput input;
	private ColorContainer color;
	private PlayerSelectScreen screen;

	private bool placeImmediatelyNextTime;
	private bool moving;
	private float moveTimePassed;
	private Vector3 moveStartPosition;
	private Vector3 moveTargetPosition;

	public SingleButtonInput Input {
		get { return input; }
	}

	public ColorContainer Color {
		get { return color; }
	}

	public SingleButtonInput GetInput(){
		return input;
	}

	public void setupAnew(SingleButtonInput newInput, ColorContainer newColor, PlayerSelectScreen playerSelectScreen, bool teamMode){
		input = newInput;
		color = newColor;
		screen = playerSelectScreen;
		// A reused row starts at its new slot instead of sliding there from where it last was.
		placeImmediatelyNextTime = true;
		refreshColors();
		CustomTranslation();
	}

	public void enableSlowly(){
		gameObject.SetActive(true);
		for (int i = 0; i < turningParts.Count; i++){
			turningParts[i].appear(i * delayBetweenParts);
		}
	}

	public void disableSlowly(){
		for (int i = 0; i < turningParts.Count; i++){
			turningParts[i].disappear(i * delayBetweenParts);
		}
	}

	/// <summary>
	/// Called by the part flagged as last once it has turned out.
	/// </summary>
	public void lastPartDisappeared(){
		gameObject.SetActive(false);
		screen.disappearedCompletely(this);
	}

	public void setPositionSlowly(Vector3 position){
		if (placeImmediatelyNextTime){
			setPositionImmediately(position);
			return;
		}
		moveStartPosition = transform.localPosition;
		moveTargetPosition = position;
		moveTimePassed = 0f;
		moving = true;
	}

	public void setPositionImmediately(Vector3 position){
		placeImmediatelyNextTime = false;
		moving = false;
		transform.localPosition = position;
	}

	void Update(){
		if (moving){
			// Unscaled, so rows also move on the remap screen opened from a paused game.
			moveTimePassed += Time.unscaledDeltaTime;
			transform.localPosition = Vector3.Lerp(moveStartPosition, moveTargetPosition, moveTimePassed / positionMoveDuration);
			if (moveTimePassed >= positionMoveDuration){
				moving = false;
			}
		}
	}

	public void changeColor(ColorContainer newColor, bool slowly){
		color = newColor;
		refreshColors();
		CustomTranslation();
	}

	/// <summary>
	/// The colour has already been fitted to the team split by the colour picker, so only the
	/// parts are repainted.
	/// </summary>
	public void adjustColorsToTeamModeStatus(bool teamMode){
		refreshColors();
	}

	public void ChangePlayerInput(SingleButtonInput newInput){
		input = newInput;
		CustomTranslation();
	}

	public bool HasNoRealInput(){
		return input is DummyInput;
	}

	public void Reactivate(){
		refreshColors();
		CustomTranslation();
	}

	public void CustomTranslation(){
		if (color == null){
			return;
		}
		colorNameLabel.SetText(LocalizationManager.GetTermTranslation(color.GetTranslationTerm()));
		inputLabel.SetText(input.getDescription());
	}

	private void refreshColors(){
		for (int i = 0; i < coloredParts.Count; i++){
			coloredParts[i].SetFillColor1(color.Color);
			coloredParts[i].RefreshMesh();
		}
		colorNameLabel.color = color.Color;
	}

	public int CompareTo(PlayerIndicator2 other){
		return color.ID.CompareTo(other.color.ID);
	}
}
