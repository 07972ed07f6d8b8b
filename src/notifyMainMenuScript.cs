/*
 * Forwards one chosen UI event (hover enter, hover leave, press, release or click) to
 * MainMenuController.ButtonPressed, passing this object. Which event counts is set by trigger.
 * Press and click ignore touch ids -2 and -3, but hover does not.
 */
using UnityEngine;

public class notifyMainMenuScript : MonoBehaviour {
	//------------------------------------------------------------------------
	// COPY FROM UIEVENTTRIGGER
	//------------------------------------------------------------------------
	public enum Trigger {
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
	}
	
	public Trigger trigger;
	
	void OnHover (bool isOver)
	{
		if (enabled)
		{
			// OnMouseOver reacts only on entering and OnMouseOut only on leaving. No other trigger
			// reacts to hover.
			if (isOver && trigger == Trigger.OnMouseOver ||
			    !isOver && trigger == Trigger.OnMouseOut) doYourThing();
		}
	}
	
	void OnPress (bool isPressed)
	{
		if (UICamera.currentTouchID == -2 || UICamera.currentTouchID == -3)
			return;
		if (enabled)
		{
			// OnPress fires on the press-down edge and OnRelease on the release edge.
			if ( (isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease) ) doYourThing();
		}
	}
	
	void OnClick ()
	{
		if (UICamera.currentTouchID == -2 || UICamera.currentTouchID == -3)
			return;
		if (enabled && trigger == Trigger.OnClick) doYourThing();
	}
	
	public void doYourThing()
	{
		MainMenuController.Instance.ButtonPressed (gameObject);
	}
}
