using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The main scene's platform side, added by MainScene.Build once the menus and the game side exist:
/// the settings wiped on start (--delete-settings), three in-game songs, the first screen's menu
/// avatar handed to the achievements' speed check, and what a run prints about sound, one-switch
/// mode, achievements, the settings file and the splines' density by screen scale.
/// </summary>
public static class PlatformParts
{
	public static void Add(MainMenuController m)
	{
		if (GameHost.Current.DeleteSettingsOnStart) {
			new GameObject("DeletePlayerPrefsOnStart").AddComponent<DeletePlayerPrefsOnStart>();
		}
		AudioManager audio = m.audioManager;
		foreach (SFXEvent e in audio.sfxEventParent.GetComponentsInChildren<SFXEvent>(true)) {
			e.audioClip.name = e.triggerEvent.ToString();
		}
		for (int i = 2; i <= 3; i++) {
			MusicEvent song = new GameObject("Game song " + i).AddComponent<MusicEvent>();
			song.transform.SetParent(audio.musicEventParent.transform);
			song.triggerEvent = MusicEventType.Game;
			song.music.Add(new AudioClip());
		}
		m.universalGameController.steamStatsAndAchievements.circleAvatar = m.firstMenuAnimationController.circleAvatar;

		string settingsFile = Environment.GetEnvironmentVariable("GAME_SETTINGS_FILE");
		m.gameObject.AddComponent<Reporter>()
			.Watch("sound", () => {
				AudioClip clip = SoundManager.Instance.lastSFX;
				SoundManager.Instance.lastSFX = null;
				return clip == null ? null : clip.name + " at " + SoundManager.Instance.lastSFXVolume;
			})
			.Watch("music out", () => SoundManager.Instance.currentConnection == null ? "none" : SoundManager.Instance.currentConnection.level + " at " + SoundManager.Instance.volumeMusic)
			.Watch("next in-game song", () => PlayerPrefsWrapper.GetInt("NextIngameMusicIndexKey", 4))
			.Watch("one-switch mode", () => m.oneSwitchManager.oneSwitchModeActive ? "on" : "off")
			.Watch("one-switch hint", () => m.oneSwitchManager.topRightLabel.gameObject.activeSelf ? m.oneSwitchManager.topRightLabel.text : null)
			.Watch("achieved", () => SteamManager.Initialized ? Achieved() : null)
			.Watch("settings file", () => settingsFile == null ? null : File.Exists(settingsFile) ? string.Join(", ", File.ReadAllLines(settingsFile).Where(l => l != "").DefaultIfEmpty("empty")) : "none")
			.Watch("rail graphics", () => Rails(m))
			.Watch("wall touched by", () => WallTouchedBy(m));
	}

	static string Achieved()
	{
		Type ids = typeof(SteamStatsAndAchievements).GetNestedType("Achievement_ID", System.Reflection.BindingFlags.NonPublic);
		return string.Join(" ", Enum.GetNames(ids).Where(n => {
			Steamworks.SteamUserStats.GetAchievement(n, out bool achieved);
			return achieved;
		}));
	}

	/// The avatars that hit a wall this game (collision sounds stay off, see AudioManager).
	static string WallTouchedBy(MainMenuController m)
	{
		string names = string.Join(", ", m.universalGameController.playerAvatars.Where(a => a.playerBody.GetPlayerTouchedAWallDuringThisGame()).Select(a => a.Player.Color.getName()));
		return names == "" ? null : names;
	}

	/// The first rail of the map on screen: its density and anti-aliasing width.
	static string Rails(MainMenuController m)
	{
		Map map = m.mapManager.allMaps.FirstOrDefault(x => x.gameObject.activeSelf);
		RageSpline rail = map == null ? null : map.rails.GetComponentInChildren<RageSpline>(true);
		return rail == null ? null : map.name + " rail " + rail.transform.lossyScale.x.ToString("0.####") + " units on " + Screen.height + " px: density " + rail.VertexDensity + ", aa " + rail.GetAntialiasingWidth();
	}
}
