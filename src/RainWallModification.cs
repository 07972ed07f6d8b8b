/// <summary>
/// Rain wall setting with a single member, off, whose value is 0.
/// </summary>
public enum RainWallModification {
	off
}
