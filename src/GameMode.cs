// VersusPlay and Player1isAtRightAgainstAI are older names of ArenaPlay: their callers put them beside
// TrailsPlay where the other free-for-all mode is meant.
public enum GameMode {
	ArenaPlay,
	ArenaTeamPlay,
	ArenaPractice,
	TrailsPlay,
	TrailsTeamPlay,
	TrailsPractice,
	RainPlay,
	RainPractice,
	GoalPlay,
	GoalPractice,
	Tutorial,
	VersusPlay = ArenaPlay,
	Player1isAtRightAgainstAI = ArenaPlay
}
