/// <summary>
/// Team choice: none (value 0, the default), then team1 and team2.
/// </summary>
public enum Teams {
	none,
	team1,
	team2
}
