using UnityEngine;

/// <summary>
/// The stick symbol beside Start and Back on player select. Pad presses there only nudge it, since
/// pads join players; it nudges once until the action is reset. MoveAndReturn parts that name it
/// as master keep forceNormalXPositionTo as their resting x.
/// </summary>
public class NXstickSymbolVisualizer : MonoBehaviour {

	public float forceNormalXPositionTo;
	public MoveAndReturn mover;

	private bool actionTriggered;

	public void TriggerMovement(){
		if (actionTriggered){
			return;
		}
		actionTriggered = true;
		mover.TriggerMovement();
	}

	public void ResetActionTriggered(){
		actionTriggered = false;
	}

	public void ResetStateForScreenAppearance(){
		actionTriggered = false;
		mover.CancelAllMovement();
	}
}
