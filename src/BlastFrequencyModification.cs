/// <summary>
/// Five options, numbered zero to four in order; standard, at zero, is the default.
/// </summary>
public enum BlastFrequencyModification {
	standard,
	None,
	More,
	Masses,
	alwaysOne
}
