using UnityEngine;

/// <summary>
/// The background beside the playfield when no big touch buttons are used: a panel on each side of
/// the screen, in the team colours in team modes and white otherwise.
/// </summary>
public class NoTochscreenBackground : MonoBehaviour {

	public RageSpline leftPanel;
	public RageSpline rightPanel;
	/// <summary>
	/// World units of the screen height, as the menus use.
	/// </summary>
	public float normalScreenHeight = 500f;
	public float panelWidth = 40f;

	/// <summary>
	/// Linear in the screen height between 480 and 1080 pixels, held at the ends. Example: at 780
	/// pixels the result lies halfway between the two values.
	/// </summary>
	public static float LerpBlackBorderWithRegardToScreenHeight(float valueAt480, float valueAt1080){
		return Mathf.Lerp(valueAt480, valueAt1080, (ScreenSimulator.GetScreenHeight() - 480f) / (1080f - 480f));
	}

	public void CustomStart(){
		UpdatePanelPositions(false, true);
	}

	public void activate(){
		gameObject.SetActive(true);
	}

	public void deactivate(){
		gameObject.SetActive(false);
	}

	public void InitializeForNewGame(){
		if (GlobalData.CurrentModeIsCompetitiveTeamMode()){
			SetPanelColor(leftPanel, GlobalColors.getCurrentTeamColorsCopy()[0].Color);
			SetPanelColor(rightPanel, GlobalColors.getCurrentTeamColorsCopy()[1].Color);
		} else {
			SetPanelColor(leftPanel, Color.white);
			SetPanelColor(rightPanel, Color.white);
		}
		UpdatePanelPositions(false, true);
	}

	/// <summary>
	/// The panels sit at the screen's left and right edges, which follow its aspect ratio.
	/// </summary>
	public void UpdatePanelPositions(bool goalOrWallDisappeared, bool immediately){
		float halfScreenWidth = (float)ScreenSimulator.GetScreenWidth() / (float)ScreenSimulator.GetScreenHeight() * normalScreenHeight / 2f;
		float x = halfScreenWidth - panelWidth / 2f;
		leftPanel.transform.localPosition = new Vector3(-x, 0f, leftPanel.transform.localPosition.z);
		rightPanel.transform.localPosition = new Vector3(x, 0f, rightPanel.transform.localPosition.z);
	}

	private void SetPanelColor(RageSpline panel, Color color){
		panel.SetFillColor1(color);
		panel.RefreshMesh();
	}
}
