/*
 * Checks the practice best-score store: a new map starts at -1, only a higher score replaces the
 * stored one, and scores are kept apart by first argument, map and mode.
 */
using UnityEngine;
using Xunit;

public class PracticeScoreTests
{
	[Fact]
	public void BestScoreIsKeptPerPlayerCountMapAndModePartAndOnlyABetterOneReplacesIt()
	{
		new GameObject("scores").AddComponent<PracticeScorePersistanceManager>().CustomStart();
		var scores = PracticeScorePersistanceManager.Instance;
		// A map name of its own, so scores saved by earlier runs don't count.
		string map = "map" + System.Guid.NewGuid().ToString("N");
		var arena = MainMenuController.GameModeMenu.Arena;

		Assert.Equal(-1, scores.getScore(0, map, arena));
		// The lower 3 leaves 5 in place; the higher 7 below replaces it even with the last
		// argument false.
		scores.updateScore(0, map, 5, arena, true);
		scores.updateScore(0, map, 3, arena, true);
		Assert.Equal(5, scores.getScore(0, map, arena));
		scores.updateScore(0, map, 7, arena, false);
		Assert.Equal(7, scores.getScore(0, map, arena));

		Assert.Equal(-1, scores.getScore(1, map, arena));
		Assert.Equal(-1, scores.getScore(0, map + "b", arena));
		Assert.Equal(-1, scores.getScore(0, map, MainMenuController.GameModeMenu.Trails));
	}
}
