/// <summary>
/// Two options, numbered zero and one; keyboard, at zero, is the default.
/// </summary>
public enum ControllerInputMethod {
	keyboard,
	gamepad
}
