// Stands in for Sound Manager Pro's SoundManager: an audio device that keeps the saved clips, the
// connections, the current connection, the music volume, the cross duration and what was last
// played, so a run can show it. It plays no audio; each change of music logs one Debug line.
using System.Collections.Generic;
using UnityEngine;

public class SoundManager
{
	public enum PlayMethod { InOrder, Shuffle }

	public delegate void SongCallBack();

	private static SoundManager instance;

	static SoundManager() {
		Engine.Resetting += () => instance = null;
	}

	public static SoundManager Instance {
		get {
			if (instance == null) {
				instance = new SoundManager();
			}
			return instance;
		}
	}

	/// <summary>Called by the real device when a song starts or ends; no song ever plays here.</summary>
	public SongCallBack OnSongBegin;
	public SongCallBack OnSongEnd;

	public readonly Dictionary<string, List<AudioClip>> savedSFX = new Dictionary<string, List<AudioClip>>();
	public readonly List<SoundConnection> soundConnections = new List<SoundConnection>();
	public SoundConnection currentConnection;
	public float volumeMusic = 1f;
	public float crossDuration;
	public AudioClip lastSFX;
	public float lastSFXVolume;

	public static void SaveSFX(AudioClip clip, string groupName) {
		List<AudioClip> clips;
		if (!Instance.savedSFX.TryGetValue(groupName, out clips)) {
			clips = new List<AudioClip>();
			Instance.savedSFX[groupName] = clips;
		}
		clips.Add(clip);
	}

	public static SoundConnection CreateSoundConnection(string level, PlayMethod method, AudioClip[] clips) {
		return new SoundConnection(level, method, clips);
	}

	/// <summary>Replaces a connection of the same level.</summary>
	public static void AddSoundConnection(SoundConnection connection) {
		Instance.soundConnections.RemoveAll(c => c.level == connection.level);
		Instance.soundConnections.Add(connection);
	}

	public static SoundConnection GetCurrentSoundConnection() {
		return Instance.currentConnection;
	}

	public static void SetCrossDuration(float seconds) {
		Instance.crossDuration = seconds;
	}

	public static void SetVolumeMusic(float volume) {
		Instance.volumeMusic = volume;
	}

	public static void PlayConnection(SoundConnection connection) {
		PlayConnection(connection, false, 0f);
	}

	public static void PlayConnection(SoundConnection connection, bool forceRestart, float delay) {
		if (connection != Instance.currentConnection) {
			Debug.Log("Music: " + connection.level);
		}
		Instance.currentConnection = connection;
	}

	public static void StopMusicImmediately() {
		if (Instance.currentConnection != null) {
			Debug.Log("Music: stopped");
		}
		Instance.currentConnection = null;
	}

	public static void PlaySFX(AudioClip clip, bool looping, float delay, float volume, float pitch, Vector3 location,
		SongCallBack runOnEnd, SoundDuckingSetting duckingSetting, float duckVolume, float duckPitch) {
		Instance.lastSFX = clip;
		Instance.lastSFXVolume = volume;
	}

	public static void PlayCappedSFX(AudioClip clip, string cappedID, float volume, float pitch, Vector3 location) {
		Instance.lastSFX = clip;
		Instance.lastSFXVolume = volume;
	}
}
