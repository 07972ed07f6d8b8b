/*
 * Round-trips settings through the file-backed store: an int, float, string, bool and int array
 * are written, saved, and read back by a new store over the same file, after which DeleteAll
 * empties the file.
 */
using System;
using System.IO;
using Xunit;

public class SettingsTests
{
	[Fact]
	public void SettingsSavedToTheFileComeBackFromANewStore()
	{
		string file = Path.Combine(Path.GetTempPath(), "settings-test-" + Guid.NewGuid() + ".txt");
		// Set before any store is built, so every store below uses this temp file.
		Environment.SetEnvironmentVariable("GAME_SETTINGS_FILE", file);
		try
		{
			PlayerPrefsWrapper.SetPlayerPrefsSimulator(new PlayerPrefsSimulatorFileWindows());
			PlayerPrefsWrapper.SetInt("musicVolumeSaveKey", 7);
			PlayerPrefsWrapper.SetFloat("Option_Save_GuiBorderPercentage", 8.5f);
			PlayerPrefsWrapper.SetString("name", "Blue");
			PlayerPrefsX.SetBool("ColorBlindModeActive", true);
			PlayerPrefsX.SetIntArray("ArenaPresetDataCustom3", new[] { 1, 0, 4, 2, 3 });
			PlayerPrefsWrapper.TriggerSaveDuringMenuTransition();

			// A new store holds nothing in memory, so these values can only come from the file.
			PlayerPrefsWrapper.SetPlayerPrefsSimulator(new PlayerPrefsSimulatorFileWindows());
			Assert.Equal(7, PlayerPrefsWrapper.GetInt("musicVolumeSaveKey"));
			Assert.Equal(8.5f, PlayerPrefsWrapper.GetFloat("Option_Save_GuiBorderPercentage"));
			Assert.Equal("Blue", PlayerPrefsWrapper.GetString("name", ""));
			Assert.True(PlayerPrefsWrapper.HasKey("ColorBlindModeActive") && PlayerPrefsX.GetBool("ColorBlindModeActive"));
			Assert.True(PlayerPrefsWrapper.HasKey("ArenaPresetDataCustom3"));
			Assert.Equal(new[] { 1, 0, 4, 2, 3 }, PlayerPrefsX.GetIntArray("ArenaPresetDataCustom3"));
			// Absent keys yield the given defaults here and below.
			Assert.True(PlayerPrefsX.GetBool("missing", true));
			Assert.Equal(4, new PlayerPrefsSingleInt("NextIngameMusicIndexKey", 4).GetValue());

			PlayerPrefsWrapper.DeleteAll();
			Assert.Equal("", File.ReadAllText(file));
			PlayerPrefsWrapper.SetPlayerPrefsSimulator(new PlayerPrefsSimulatorFileWindows());
			Assert.False(PlayerPrefsWrapper.HasKey("musicVolumeSaveKey"));
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_SETTINGS_FILE", null);
			// Later tests get a store that touches no file.
			PlayerPrefsWrapper.SetPlayerPrefsSimulator(new PlayerPrefsSimulatorNoChange());
			File.Delete(file);
		}
	}
}
