/*
 * Inspector entry for one music trigger: its clips, play method, volume, fade times and
 * practice-mode song length.
 */
using UnityEngine;
using System.Collections.Generic;

public class MusicEvent : MonoBehaviour
{
    public MusicEventType triggerEvent;
    public bool useThisEvent = true;
    public List<AudioClip> music = new List<AudioClip>();
    public float volume = 0.5f;
    public float fadeTimeToEvent = 2f;
    public float fadeTimeToEventDuringGameStart;
    public float fadeTimeWithinEvent;
    public float playTimeUntilNewSongInPracticeMode = 120;

    public SoundManager.PlayMethod playMethod;

    /// <summary>
    /// Filled in by AudioManager.CustomStart and read back when the event is played.
    /// </summary>
    public SoundConnection SoundConnection { get => soundConnection; set => soundConnection = value; }

    SoundConnection soundConnection;

    [Multiline]
    public string notes;
}
