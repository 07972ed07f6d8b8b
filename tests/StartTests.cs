/*
 * Runs the game host for a set number of frames and checks its scene-load log lines, each prefixed
 * with its frame index.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
	[Fact]
	public void BootLoadsSceneOneOnTheIntrosFirstFrame()
	{
		var log = GameHost.Run(3);
		Assert.Equal("[0] Scene loaded: 0 IntroScene", log[0]);
		Assert.Equal("[1] Scene loaded: 1 LoadingScene", log[1]);
	}

	[Fact]
	public void RouteWithoutLoadingScreenReachesPreloadingSceneOnTheThirdUpdate()
	{
		var log = GameHost.Run(6, "", noLoadingScreen: true);
		Assert.Contains("[4] Scene loaded: 2 PreloadingScene", log);
		Assert.Equal(1, log.FindAll(l => l.Contains("PreloadingScene")).Count);
	}
}
