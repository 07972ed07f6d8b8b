/// <summary>
/// Five playfield size settings; standard is the middle one, value 2.
/// </summary>
public enum PlayfieldSizeModifier {
	tiny,
	small,
	standard,
	big,
	huge
}
