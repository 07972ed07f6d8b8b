using System;
using System.IO;
using UnityEngine;
using Xunit;

public class PlatformTests
{
	[Fact]
	public void TurnerReversedFromDisappearToAppearContinuesFromItsAngle()
	{
		Engine.Reset();
		SimpleTurnerGeneral turner = null;
		Engine.Build(() => turner = new GameObject("turner").AddComponent<SimpleTurnerGeneral>());
		turner.visibleAngles = new Vector3(0, 0, 90);
		turner.setAppearedImmediately();
		Engine.Step();
		turner.sheduleDisappear();
		Engine.Step();
		Engine.Step();
		float before = turner.transform.localEulerAngles.z;
		turner.sheduleAppear();
		Engine.Step();
		Assert.InRange(turner.transform.localEulerAngles.z, before, before + 5f);
	}

	[Fact]
	public void ChooserGivesTheExactPointClampsAtBothEndsAndInterpolatesBetween()
	{
		DensityAndAliasingChooser rail = DensityAndAliasingChooser.getRailChooser();
		DensityAndAliasingData exact = rail.getBestDensityAndAliasingDataFor(25f);
		Assert.Equal((24, 0.5f), (exact.VertexDensity, exact.AliasingWidth));
		DensityAndAliasingData below = DensityAndAliasingChooser.GetGoalChooser().getBestDensityAndAliasingDataFor(1f);
		DensityAndAliasingData above = DensityAndAliasingChooser.GetGoalChooser().getBestDensityAndAliasingDataFor(100f);
		Assert.Equal((8, 0.22f, 15, 0.035f), (below.VertexDensity, below.AliasingWidth, above.VertexDensity, above.AliasingWidth));
		DensityAndAliasingData between = rail.getBestDensityAndAliasingDataFor(30f);
		Assert.Equal((30, 0.5f), (between.VertexDensity, between.AliasingWidth));
		rail.getBestDensityAndAliasingDataFor(25f);
		Assert.Same(between, rail.getBestDensityAndAliasingDataFor(30f));
		DensityAndAliasingData avatar = DensityAndAliasingChooser.getPlayerAvatarChooser().getBestDensityAndAliasingDataFor(0.5f);
		Assert.Equal(6, avatar.VertexDensity);
		Assert.Equal(2.473f, avatar.AliasingWidth, 3);
	}

	[Fact]
	public void SettingsFileSkipsALineWithoutThreePartsAndDropsEverythingOnAValueThatDoesNotParse()
	{
		string file = Path.GetTempFileName();
		Environment.SetEnvironmentVariable("GAME_SETTINGS_FILE", file);
		try
		{
			File.WriteAllText(file, "\nmusicVolumeSaveKey;;;7;;;Int\nsoundVolumeSaveKey;;;3\n");
			PlayerPrefsSimulator store = new PlayerPrefsSimulatorFileWindows();
			Assert.Equal((7, false), (store.GetInt("musicVolumeSaveKey", 10), store.HasKey("soundVolumeSaveKey")));
			File.AppendAllText(file, "soundVolumeSaveKey;;;three;;;Int\n");
			Assert.False(((PlayerPrefsSimulator)new PlayerPrefsSimulatorFileWindows()).HasKey("musicVolumeSaveKey"));
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_SETTINGS_FILE", null);
			File.Delete(file);
		}
	}

	[Fact]
	public void PracticeAndNoDodgeAchievementsUnlockFromTheirThresholdsOn()
	{
		Engine.Reset();
		SteamStatsAndAchievements stats = null;
		Engine.Build(() => {
			SteamManager.Initialized = true;
			stats = new GameObject("Steam").AddComponent<SteamStatsAndAchievements>();
			GameObject parts = new GameObject("inactive");
			parts.SetActive(false);
			stats.universalGameController = parts.AddComponent<UniversalGameController>();
			stats.circleAvatar = parts.AddComponent<CircleAvatar>();
		});
		Steamworks.SteamUserStats.ResetAllStats(true);
		stats.SetMaximumArenaPracticeSingleScoreThisGame(29);
		stats.SetMaximumBlizzardPracticeSingleScoreWithoutDodgingThisGame(19);
		Steps(5);
		Assert.Equal("True False False", Achieved("ArenaPracticeScore1", "ArenaPracticeScore2", "DoNotDodge"));
		stats.SetMaximumArenaPracticeSingleScoreThisGame(30);
		stats.SetMaximumBlizzardPracticeSingleScoreWithoutDodgingThisGame(20);
		Steps(2);
		Assert.Equal("True False True", Achieved("ArenaPracticeScore2", "ArenaPracticeScore3", "DoNotDodge"));
		SteamManager.Initialized = false;
	}

	static void Steps(int frames)
	{
		for (int i = 0; i < frames; i++)
			Engine.Step();
	}

	static string Achieved(params string[] names)
	{
		return string.Join(" ", Array.ConvertAll(names, n => {
			Steamworks.SteamUserStats.GetAchievement("ACHIEVEMENT_" + n, out bool achieved);
			return achieved.ToString();
		}));
	}
}
