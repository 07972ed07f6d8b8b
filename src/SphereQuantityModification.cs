/// <summary>
/// Six sphere quantity settings; standard has value 0, the enum default.
/// </summary>
public enum SphereQuantityModification {
	standard,
	quartered,
	More,
	Masses,
	Exponential,
	Single
}
