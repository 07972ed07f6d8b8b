/*
 * Logs pointer-down events for a micro button and decides whether the current UI touch counts as
 * input.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MicroButtonCollider : MonoBehaviour, IPointerDownHandler {

	private BigTouchButton masterInput;



	/// <summary>
	/// Touch IDs of zero or more count as real touches, while -1 counts only in demo mode or in the
	/// editor.
	/// </summary>
	private bool CurrentInputIsViable() {
		bool physicalTouchScreenUsed = UICamera.currentTouchID >= 0;
		bool demoModeTouchInputSimulation = UICamera.currentTouchID == -1 && (DemoMode.DemoModeActivated() || Application.isEditor);
		return physicalTouchScreenUsed || demoModeTouchInputSimulation;
	}

	public void setMasterInput(BigTouchButton input) {
		masterInput = input;
	}
	
	public MicroButton masterMicroButton;


	void IPointerDownHandler.OnPointerDown(PointerEventData eventData) {
		Debug.Log("pointer down event");
	}
}
