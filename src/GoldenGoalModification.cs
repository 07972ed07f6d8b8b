/// <summary>
/// Two states, Off and On; Off is first, so it is the default value.
/// </summary>
public enum GoldenGoalModification {
	Off,
	On
}
