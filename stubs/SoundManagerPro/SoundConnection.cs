// Stands in for Sound Manager Pro's SoundConnection (a named set of songs, "level") and its
// SoundDuckingSetting.
using System.Collections.Generic;
using UnityEngine;

public class SoundConnection
{
	public string level;
	public SoundManager.PlayMethod playMethod;
	public List<AudioClip> soundsToPlay;

	public SoundConnection(string level, SoundManager.PlayMethod playMethod, AudioClip[] clips) {
		this.level = level;
		this.playMethod = playMethod;
		soundsToPlay = new List<AudioClip>(clips);
	}
}

public enum SoundDuckingSetting { DoNotDuck, Duck }
