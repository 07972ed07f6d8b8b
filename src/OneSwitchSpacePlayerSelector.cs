using UnityEngine;

/// <summary>
/// The Space item on player select in one-switch mode. While the scan rests on it, a switch press
/// joins or removes the Space player; the guardian passes that on to the player select screen.
/// </summary>
public class OneSwitchSpacePlayerSelector : MenuItemInterface {

	public RageSpline highlight;
	public Color32 normalColor = new Color32(255, 255, 255, 255);
	public Color32 focusColor = new Color32(35, 127, 154, 255);

	public override void CustomStart(){
		looseFocus();
	}

	public override void OnHover(bool isOver){
	}

	public override void getFocus(bool duringPreperation){
		hasFocus = true;
		SetColor(focusColor);
	}

	public override void looseFocus(){
		hasFocus = false;
		SetColor(normalColor);
	}

	private void SetColor(Color32 color){
		highlight.SetFillColor1(color);
		highlight.RefreshMesh();
	}

	public override void handleKeyCodeInput(KeyCode key){
	}

	public override bool IsActive {
		get { return gameObject.activeSelf; }
	}
}
