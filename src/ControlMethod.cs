/// <summary>
/// Three control methods, numbered zero to two; controller, at zero, is the default.
/// </summary>
public enum ControlMethod {
	controller,
	mouse,
	touch
}
