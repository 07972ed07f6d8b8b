public enum ColorIDs {
	DarkRail,
	BrightRail
}
