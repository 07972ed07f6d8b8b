using UnityEngine;

/// <summary>
/// A menu item that a FocusGuardianNormal moves the focus to and from; selectOn* name the
/// neighbours for up, down, left and right.
/// </summary>
public abstract class MenuItemInterface : MonoBehaviour {
	public MenuItemInterface selectOnUp;
	public MenuItemInterface selectOnDown;
	public MenuItemInterface selectOnLeft;
	public MenuItemInterface selectOnRight;

	protected bool hasFocus = false;

	public abstract void CustomStart();
	public abstract void OnHover(bool isOver);
	public abstract void getFocus(bool duringPreperation);
	public abstract void looseFocus();
	public abstract void handleKeyCodeInput(KeyCode key);
	public abstract bool IsActive { get; }
}
