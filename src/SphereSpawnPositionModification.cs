/// <summary>
/// Three sphere spawn position settings; standard is value 0, the default.
/// </summary>
public enum SphereSpawnPositionModification {
	standard,
	center,
	randomZone
}
