/// <summary>
/// Five options, numbered zero to four in order; standard, at zero, is the default.
/// </summary>
public enum DodgeModifiedBehavior {
	standard,
	off,
	noShots,
	onlyShots,
	fly
}
