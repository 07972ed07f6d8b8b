/// <summary>
/// IDs of colours outside the palettes; they follow the rail (2040) and background (2041) IDs so
/// that no two colours share an ID.
/// </summary>
public enum ColorIDs {
	DarkRail = 2042,
	BrightRail = 2043
}
