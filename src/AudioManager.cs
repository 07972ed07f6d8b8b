/*
 * Turns game and menu events into sound effects and music played through SoundManager. CustomStart
 * must run first: it publishes the instance, groups the active SFXEvent and MusicEvent children of
 * the two parent objects into lists indexed by enum value, registers effect clips, and builds or
 * reuses one SoundConnection per music event. Event handlers funnel into PlaySoundEffectByGroup,
 * which picks a random clip from the group and scales its volume. Several handlers play at most
 * once per frame, using flags that Update resets. PlayMusicBySoundConnection sets crossfade and
 * volume and plays a connection, and UpdateCrossTime, registered as SoundManager's OnSongBegin
 * handler, replays it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Assigned only in CustomStart, so Instance is null and ReadyForEvents is false until that has
    /// run.
    /// </summary>
    private static AudioManager instance;

    public static AudioManager Instance
    {
        get { return instance;}
    }

    /// <summary>
    /// Read when CustomStart builds the music lists, and checked by every music request before
    /// those lists are indexed.
    /// </summary>
    public bool musicActive;

    /// <summary>
    /// When false at CustomStart, no effect is registered and the lists stay null;
    /// PlaySoundEffectByGroup checks this flag before touching them.
    /// </summary>
    public bool soundEffectsActive;

    /// <summary>
    /// Gates the wall, droplet and avatar collision handlers, which return early while it is false.
    /// </summary>
    private bool collisionSoundsEnabled = false;

    public bool showDebugMessages; 
    /// <summary>
    /// When true, effects go through SoundManager.PlayCappedSFX keyed by the event type name
    /// instead of the uncapped PlaySFX.
    /// </summary>
    public bool capSoundEffects;

	public GameObject sfxEventParent;
    /// <summary>
    /// The outer list is indexed by (int)SFXEventType and sized to the enum's value count, so enum
    /// values must run from 0 to count-1; each inner list holds that type's active events.
    /// </summary>
    private List<List<SFXEvent>> sfxEvents;

    public GameObject musicEventParent;
    private List<List<MusicEvent>> musicEvents;
    /// <summary>
    /// Event whose music is playing. It is set in CustomStart when an existing connection is reused
    /// and on each successful PlayMusicBySoundConnection, and read by the restart and volume
    /// methods.
    /// </summary>
    private MusicEvent currentMusicEvent;
    /// <summary>
    /// Uses unscaled time, so time spent with Time.timeScale at 0 still counts toward the
    /// practice-mode song length.
    /// </summary>
    private float currentlyPlayingMusicStartedAt;
    /// <summary>
    /// Position in the Game music list for the next in-game song; it is wrapped to 0 when it runs
    /// past the end of the list.
    /// </summary>
    private PlayerPrefsSingleInt nextIngameMusicIndex;

    // stop spamming sounds
    private bool blastSpawnedThisFrame;
    /// <summary>
    /// Shared by both blast-explosion handlers, so only one of their two sounds can play per frame.
    /// </summary>
    private bool blastExplodedThisFrame;
    /// <summary>
    /// Checked only by AvatarIsDestroyed; the round-ending variant ignores it.
    /// </summary>
    private bool playerRemovedThisFrameAlreadyNormal;
    private bool playerAddedInMenuThisFrame;
    private bool playerChangedTeamInMenuThisFrame;

    // custom sound test
    public bool customSoundTestActive = true;
    /// <summary>
    /// Registered in CustomStart under wallHitName plus the list index, so the first clip becomes
    /// "wallHitCustom0".
    /// </summary>
    public List<AudioClip> wallHitClips = new List<AudioClip>();
    string wallHitName = "wallHitCustom";

    //sound cracks during the start of the game
    float volumeMultiplyerForMusicDuringFirstGameLoadingScreen = 1f;
    /// <summary>
    /// Multiplies every effect volume until AllowFullSoundVolume sets it to 1; e.g. an event volume
    /// of 0.5 at sound volume 1 plays at 0.4.
    /// </summary>
    private float soundVolumeModifierBeforeStart = 0.8f;

    /// <summary>
    /// Clears the once-per-frame guards so each of those sounds may play again in the next frame.
    /// </summary>
    private void Update()
    {
        blastSpawnedThisFrame = false;
        blastExplodedThisFrame = false;
        playerRemovedThisFrameAlreadyNormal = false;
        playerAddedInMenuThisFrame = false;
        playerChangedTeamInMenuThisFrame = false;
    }

    /// <summary>
    /// True only once CustomStart has run and SoundManager has an instance.
    /// </summary>
    public static bool ReadyForEvents()
    {
        return instance != null && SoundManager.Instance != null;
    }

    /// <summary>
    /// Must run before any event handler, because it builds the lookup lists those handlers index
    /// into. Events with useThisEvent false are neither registered nor listed, so their types stay
    /// silent.
    /// </summary>
    public void CustomStart()
    {
        instance = this;

        if(soundEffectsActive) {
            SFXEventType[] sfxEventTypes = (SFXEventType[])Enum.GetValues(typeof(SFXEventType));
            sfxEvents = new List<List<SFXEvent>>();
            for (int i = 0; i < sfxEventTypes.Length; i++)
            {
                sfxEvents.Add(new List<SFXEvent>());
            }
            SFXEvent[] configuredSfxEvents = sfxEventParent.GetComponentsInChildren<SFXEvent>(true);
            foreach (SFXEvent sfxEvent in configuredSfxEvents)
            {
                if (sfxEvent.useThisEvent) {
                    // The clip is saved under the enum name, which is the same key PlayCappedSFX
                    // later receives for this type.
                    SoundManager.SaveSFX(sfxEvent.audioClip, sfxEvent.triggerEvent.ToString());
                    sfxEvents[(int)sfxEvent.triggerEvent].Add(sfxEvent);
                }
            }
        }

        if (musicActive)
        {
            // Fetched first so that a connection SoundManager already holds under the same name is
            // reused rather than created and added a second time.
            SoundConnection currentConnection = SoundManager.GetCurrentSoundConnection();
            MusicEventType[] musicEventTypes = (MusicEventType[])Enum.GetValues(typeof(MusicEventType));
            musicEvents = new List<List<MusicEvent>>();
            for (int i = 0; i < musicEventTypes.Length; i++)
            {
                musicEvents.Add(new List<MusicEvent>());
            }
            MusicEvent[] configuredMusicEvents = musicEventParent.GetComponentsInChildren<MusicEvent>(true);
            for (int i = 0; i < configuredMusicEvents.Length; i++)
            {
                MusicEvent musicEvent = configuredMusicEvents[i];
                if (musicEvent.useThisEvent)
                {
                    // The name joins the trigger's enum name with the child's index in the whole
                    // array, inactive children included; e.g. the third child with trigger Game
                    // gives "Game2".
                    string name = musicEvent.triggerEvent + "" + i;
                    SoundConnection soundConnection;
                    if (currentConnection != null && currentConnection.level == name)
                    {
                        soundConnection = currentConnection;
                        // Reusing the connection also marks its event as current, so later volume
                        // changes apply to it.
                        currentMusicEvent = musicEvent;
                    }
                    else
                    {
                        soundConnection = SoundManager.CreateSoundConnection(name, musicEvent.playMethod, musicEvent.music.ToArray());
                        SoundManager.AddSoundConnection(soundConnection);
                    }
                    musicEvent.SoundConnection = soundConnection;
                    musicEvents[(int)musicEvent.triggerEvent].Add(musicEvent);
                }
            }
            // Created only when music is active; the Game branch of PlayMusicBySoundConnection
            // relies on it.
            nextIngameMusicIndex = new PlayerPrefsSingleInt("NextIngameMusicIndexKey", 4);
        }

        if(customSoundTestActive) {
            for (int i = 0; i < wallHitClips.Count; i++)
            {
                SoundManager.SaveSFX(wallHitClips[i], wallHitName + i);
            }
        }
    }

    private bool musicActivated()
    {
        return musicActive;
    }

    private bool soundEffectsActivated()
    {
        return soundEffectsActive;
    }

    /// <summary>
    /// soundVolume starts at 0, so nothing plays until SetSoundVolume supplies a non-zero level.
    /// </summary>
    public void PlaySoundEffectByGroup(SFXEventType type)
    {
        if (showDebugMessages)
        {
            Debug.Log("SFX:                                                            " + type);
        }

        if (soundVolume == 0 || !soundEffectsActivated())
        {
            return;
        }

        List<SFXEvent> sfxList = sfxEvents[(int)type];

        if (sfxList.Count == 0)
        {
            return;
        }

        SFXEvent sfx;
        if (sfxList.Count > 1)
        {
            // The int overload of Range excludes its upper bound, so every entry in the list can
            // be chosen.
            sfx = sfxList[UnityEngine.Random.Range(0, sfxList.Count)];
        }
        else
        {
            sfx = sfxList[0];
        }

        AudioClip audioClip = sfx.audioClip;
        // Events without a clip are skipped silently.
        if (audioClip != null)
        {
            if (capSoundEffects)
            {
                // The final volume is event volume times effect volume times the start-up
                // modifier, e.g. 0.5 × 0.8 × 0.8 = 0.32.
                SoundManager.PlayCappedSFX(audioClip, type.ToString(), sfx.volume * soundVolume * soundVolumeModifierBeforeStart, float.MaxValue, Vector3.zero);
            }
            else
            {
                SoundManager.PlaySFX(audioClip, false, 0, sfx.volume * soundVolume * soundVolumeModifierBeforeStart, float.MaxValue, Vector3.zero, null, SoundDuckingSetting.DoNotDuck, 0, 1);
            }
        }
    }

    /// <summary>
    /// Holds the within-event fade of the playing event; it is static because the static
    /// UpdateCrossTime callback reads it.
    /// </summary>
    public static float nextCrossDuration;
    public static SoundConnection currentConnection;
    private static SoundManager.SongCallBack cp;
    /// <summary>
    /// Static and 0 by default, so no music plays until setMusicVolume is given a non-zero value.
    /// </summary>
    public static float musicVolume;
    private float soundVolume;

    public void PlayMusicBySoundConnection(MusicEventType type)
    {
        PlayMusicBySoundConnection(type, false);
    }

    /// <summary>
    /// Picks the event for the type, sets crossfade and volume on SoundManager, plays the event's
    /// connection, and records it as current for later replays and volume changes.
    /// </summary>
    public void PlayMusicBySoundConnection(MusicEventType type, bool firstMusicBeforeGameStarts)
    {
        if(musicVolume == 0)
        {
            return;
        }

        if (showDebugMessages)
        {
            Debug.Log("Music:                                                          " + type);
        }
        
        if (musicVolume == 0 || !musicActivated())
        {
            return;
        }

        // Requires at least one active event for the requested type, because the first list entry
        // is read unconditionally.
        MusicEvent musicEvent = musicEvents[(int)type][0];
        if (type == MusicEventType.Game)
        {
            List<MusicEvent> events = musicEvents[(int)type];
            // Steps round-robin through the Game events: with three events and a stored index of
            // 4, the index wraps to 0, event 0 plays, and 1 is stored for the next call.
            if (nextIngameMusicIndex.GetValue() >= events.Count)
            {
                nextIngameMusicIndex.SetValue(0, false);
            }
            musicEvent = events[nextIngameMusicIndex.GetValue()];
            nextIngameMusicIndex.IncreaseByOne(false);
        }

        SoundConnection soundConnection = musicEvent.SoundConnection;

        if (soundConnection == null || soundConnection.soundsToPlay.Count == 0)
        {
            return;
        }

        // Captured before PlayConnection, since after that call a connection would already be
        // current.
        bool hasCurrentMusic = SoundManager.GetCurrentSoundConnection() != null;
        //if this is the first music ever, we don't want a long fade out from the 0 volume music, we then want the music to start right away
        if (firstMusicBeforeGameStarts)
        {
            SoundManager.SetCrossDuration(0);
        }
        else
        {
            SoundManager.SetCrossDuration(musicEvent.fadeTimeToEvent);
        }

        if(firstMusicBeforeGameStarts)
        {
            SoundManager.SetVolumeMusic(musicEvent.volume * musicVolume * volumeMultiplyerForMusicDuringFirstGameLoadingScreen);
        }
        else
        {
            SoundManager.SetVolumeMusic(musicEvent.volume * musicVolume);
        }
        
        SoundManager.PlayConnection(soundConnection);
        // Start time used by the practice-mode check in GameRestart_LeaveLastGame.
        currentlyPlayingMusicStartedAt = Time.unscaledTime;
        //we want the music to fade into the new one and play it again, since we canot hear the old crossfade into 0
        if (!hasCurrentMusic)
        {
            // The second play uses the event's fade time even when the first music was started
            // with a zero crossfade.
            SoundManager.SetCrossDuration(musicEvent.fadeTimeToEvent);
            SoundManager.PlayConnection(soundConnection);
        }

        nextCrossDuration = musicEvent.fadeTimeWithinEvent;
        // This assignment replaces any earlier handler, so from here on each new song of the
        // connection triggers UpdateCrossTime with the within-event fade.
        SoundManager.Instance.OnSongBegin = UpdateCrossTime;

        currentConnection = soundConnection;
        currentMusicEvent = musicEvent;
    }

    /// <summary>
    /// Replays currentConnection with nextCrossDuration. It clears OnSongEnd rather than the
    /// OnSongBegin handler it is registered on, and skips the replay while music is muted.
    /// </summary>
    public static void UpdateCrossTime()
    {
        SoundManager.Instance.OnSongEnd = null;

        if(musicVolume == 0)
        {
            return;
        }

        SoundManager.SetCrossDuration(nextCrossDuration);
        SoundManager.PlayConnection(currentConnection);
    }

    internal void GamePaused()
    {
        PlaySoundEffectByGroup(SFXEventType.GamePaused);
    }

    internal void GameResumedAfterPause()
    {
        PlaySoundEffectByGroup(SFXEventType.GameResumedAfterPause);
    }

    public void FinishedInitialMenuLoading()
    {
        PlaySoundEffectByGroup(SFXEventType.FinishedInitialMenuLoading);
    }

    /// <summary>
    /// These overloads ignore their argument and all play the same focus group.
    /// </summary>
    public void ButtonGainingFocus(ButtonNormal button)
    {
        PlaySoundEffectByGroup(SFXEventType.ButtonGainingFocus);
    }
    public void ButtonGainingFocus(OptionCircler button)
    {
        PlaySoundEffectByGroup(SFXEventType.ButtonGainingFocus);
    }
    public void ButtonGainingFocus()
    {
        PlaySoundEffectByGroup(SFXEventType.ButtonGainingFocus);
    }
    public void ButtonGainingFocus(MapPresenter button)
    {
        PlaySoundEffectByGroup(SFXEventType.ButtonGainingFocus);
    }

    public void ButtonActivated(GameObject button)
    {
        PlaySoundEffectByGroup(SFXEventType.ButtonActivated);
    }
    public void ButtonActivated()
    {
        PlaySoundEffectByGroup(SFXEventType.ButtonActivated);
    }

    public void SpinnerButtonActivated(GameObject spinner)
    {
        PlaySoundEffectByGroup(SFXEventType.SpinnerButtonActivated);
    }
    public void SpinnerButtonActivated()
    {
        PlaySoundEffectByGroup(SFXEventType.SpinnerButtonActivated);
    }

    public void TouchedMainMenuAvatar(float currentAvatarSpeed)
    {
        PlaySoundEffectByGroup(SFXEventType.TouchedMainMenuAvatar);
    }

    /// <summary>
    /// Uses the spinner-activation group rather than a group of its own.
    /// </summary>
    public void StartButtonAppearedAfterLoading()
    {
        PlaySoundEffectByGroup(SFXEventType.SpinnerButtonActivated);
    }

    public void MenuScreenDisappearAnimation(MenuAnimationControllerUniversal animationController)
    {
        PlaySoundEffectByGroup(SFXEventType.MenuScreenDisappearAnimation);
    }

    public void MenuScreenAppearAnimation(MenuAnimationControllerUniversal animationController)
    {
        PlaySoundEffectByGroup(SFXEventType.MenuScreenAppearAnimation);
    }

    public void NextMapRequestedInMapMenu()
    {
        PlaySoundEffectByGroup(SFXEventType.NextMapRequestedInMapMenu);
    }

    public void PreviousMapRequestedInMapMenu()
    {
        PlaySoundEffectByGroup(SFXEventType.PreviousMapRequestedInMapMenu);
    }

    /// <summary>
    /// Only the first add in a frame is heard, so adding several players at once plays one sound.
    /// </summary>
    public void PlayerAddedInMenu(PlayerIndicator2 playerIndicator)
    {
        if (!playerAddedInMenuThisFrame)
        {
            PlaySoundEffectByGroup(SFXEventType.PlayerAddedInMenu);
            playerAddedInMenuThisFrame = true;
        }
    }

    /// <summary>
    /// Not limited per frame, unlike adding a player.
    /// </summary>
    public void PlayerRemovedInMenu(PlayerIndicator2 playerIndicator)
    {
        PlaySoundEffectByGroup(SFXEventType.PlayerRemovedInMenu);
    }

    public void PlayerChangedTeam(PlayerIndicator2 playerIndicator)
    {
        if (!playerChangedTeamInMenuThisFrame)
        {
            PlaySoundEffectByGroup(SFXEventType.PlayerChangedTeam);
            playerChangedTeamInMenuThisFrame = true;
        }
    }

    public void LoadingStartButtonPlaceholder_ForDescriptionScreen_Appearing()
    {
        PlaySoundEffectByGroup(SFXEventType.LoadingStartButtonPlaceholder_ForDescriptionScreen_Appearing);
    }

    public void LoadingStartButtonPlaceholder_ForDescriptionScreen_Disappearing()
    {
        PlaySoundEffectByGroup(SFXEventType.LoadingStartButtonPlaceholder_ForDescriptionScreen_Disappearing);
    }

    public void LoadingStartButton_ForDescriptionScreen_Appearing()
    {
        PlaySoundEffectByGroup(SFXEventType.LoadingStartButton_ForDescriptionScreen_Appearing);
    }

    public void UserRequestedGameQuit_LeaveGame()
    {
        PlayMusicBySoundConnection(MusicEventType.MainMenu);
    }

    public void UserRequestedGameQuit_MenuAppearing()
    {
    }

    public void UserRequestedGameStart_LeaveMenu()
    {
        PlayMusicBySoundConnection(MusicEventType.Game);
    }

    public void UserRequestedGameStart_GameAppearing()
    {
    }

    /// <summary>
    /// Tutorial mode never changes music here, and practice mode keeps the current song until it
    /// has run playTimeUntilNewSongInPracticeMode seconds. E.g. with a limit of 120 and a song
    /// started at 100 s, a restart at 190 s (90 s elapsed) keeps the song, while one at 230 s (130
    /// s elapsed) starts the next Game song.
    /// </summary>
    internal void GameRestart_LeaveLastGame()
    {
        if (GlobalData.GameModeIsTutorialMode())
        {
            return;
        }

        if(GlobalData.GameModeIsPracticeMode()
            && currentMusicEvent != null
            && Time.unscaledTime - currentlyPlayingMusicStartedAt <= currentMusicEvent.playTimeUntilNewSongInPracticeMode
            )
        {
            return;
        }

        PlayMusicBySoundConnection(MusicEventType.Game);
    }

    internal void GameRestart_NewGameAppearing()
    {
    }

    public void StartMainMenuMusic(bool firstTimeBeforeGameStarts)
    {
        PlayMusicBySoundConnection(MusicEventType.MainMenu, firstTimeBeforeGameStarts);
    }

    public void StartMainMenuMusic()
    {
        PlayMusicBySoundConnection(MusicEventType.MainMenu, false);
    }

    internal void AvatarHitWall(PlayerBody playerBody)
    {
        if (!collisionSoundsEnabled)
        {
            return;
        }

        PlaySoundEffectByGroup(SFXEventType.AvatarHitWall);
    }

    internal void AvatarHitDropplet(PlayerBody playerBody, InkDroppletScript inkScript)
    {
        if (!collisionSoundsEnabled)
        {
            return;
        }

        PlaySoundEffectByGroup(SFXEventType.AvatarHitDropplet);
    }

    internal void AvatarStartsDodge(PlayerBody playerBody)
    {
        PlaySoundEffectByGroup(SFXEventType.AvatarStartsDodge);
    }

    internal void AvatarEndsDodge(PlayerBody playerBody)
    {
        PlaySoundEffectByGroup(SFXEventType.AvatarEndsDodge);
    }

    internal void AvatarStartsGrind(PlayerBody playerBody)
    {
        PlaySoundEffectByGroup(SFXEventType.AvatarStartsGrind);
    }

    internal void AvatarEndsGrind(PlayerBody playerBody)
    {
        PlaySoundEffectByGroup(SFXEventType.AvatarEndsGrind);
    }

    /// <summary>
    /// Plays at most once per frame, and not at all once a tutorial round transition has begun.
    /// </summary>
    internal void AvatarIsDestroyed(PlayerBody playerBody)
    {
        if (playerRemovedThisFrameAlreadyNormal)
        {
            return;
        }

        if(UniversalGameController.Instance.TutorialTransitionToNextRoundHasStarted())
        {
            return;
        }

        PlaySoundEffectByGroup(SFXEventType.AvatarIsDestroyed);
        playerRemovedThisFrameAlreadyNormal = true;
    }

    /// <summary>
    /// Not limited per frame, and plays the _Last group instead of the normal destruction group.
    /// </summary>
    public void AvatarIsDestroyed_RoundEnding(PlayerBody playerBody)
    {
        if (UniversalGameController.Instance.TutorialTransitionToNextRoundHasStarted())
        {
            return;
        }

        PlaySoundEffectByGroup(SFXEventType.AvatarIsDestroyed_Last);
    }

    internal void AvatarHitAvatar(PlayerBody playerBody, PlayerBody otherPlayerBody)
    {
        if (!collisionSoundsEnabled)
        {
            return;
        }

        PlaySoundEffectByGroup(SFXEventType.AvatarHitAvatar);
    }

    internal void AvatarCollectedDroppletInTrailsMode(PlayerAvatarScript otherAvatar, InkDroppletScript inkDroppletScript)
    {
        if (!collisionSoundsEnabled)
        {
            return;
        }

        PlaySoundEffectByGroup(SFXEventType.AvatarCollectedDroppletInTrailsMode);
    }

    internal void DroppletHitWall(InkDroppletScript inkDroppletScript)
    {
        PlaySoundEffectByGroup(SFXEventType.DroppletHitWall);
    }

    internal void DroppletStartsColorChange(InkDroppletScript inkDroppletScript, ColorContainer newColor)
    {
        PlaySoundEffectByGroup(SFXEventType.DroppletStartsColorChange);
    }

    internal void DroppletIsDoneWithColorChange(InkDroppletScript inkDroppletScript, ColorContainer colorContainer)
    {
        PlaySoundEffectByGroup(SFXEventType.DroppletIsDoneWithColorChange);
    }

    internal void DroppletExplodesAfterGoalHit(InkDroppletScript inkDroppletScript)
    {
        PlaySoundEffectByGroup(SFXEventType.DroppletExplodesAfterGoalHit);
    }

    internal void DroppletIsPreparedForShootingInTrailsMode(InkDroppletScript inkDroppletScript)
    {
        PlaySoundEffectByGroup(SFXEventType.DroppletIsPreparedForShootingInTrailsMode);
    }

    internal void DroppletIsShotInTrailsMode(InkDroppletScript inkDroppletScript)
    {
        PlaySoundEffectByGroup(SFXEventType.DroppletIsShotInTrailsMode);
    }

    internal void DroppletLoosesMaster_AfterShotAndWallHit_InTrailsMode(InkDroppletScript inkDroppletScript)
    {
        PlaySoundEffectByGroup(SFXEventType.DroppletLoosesMaster_AfterShotAndWallHit_InTrailsMode);
    }

    internal void DroppletSpawning(InkDroppletScript inkDroppletScript, bool duringRoundStart)
    {
        PlaySoundEffectByGroup(SFXEventType.DroppletSpawning);
    }

    internal void BlastMadeDroppletFollowNewAvatar_InTrailsMode(InkDroppletScript inkDroppletScript, PlayerAvatarScript newAvatar, BlastScript blast)
    {
        PlaySoundEffectByGroup(SFXEventType.BlastMadeDroppletFollowNewAvatar_InTrailsMode);
    }

    internal void BlastMadeDroppletChangeColor_OutsideTrailsMode(InkDroppletScript inkDroppletScript, BlastScript blast, ColorContainer colorContainer)
    {
        PlaySoundEffectByGroup(SFXEventType.BlastMadeDroppletChangeColor_OutsideTrailsMode);
    }

    /// <summary>
    /// Only the first spawn in a frame is heard.
    /// </summary>
    internal void BlastSpawning(BlastScript script)
    {
        if (!blastSpawnedThisFrame)
        {
            PlaySoundEffectByGroup(SFXEventType.BlastSpawning);
            blastSpawnedThisFrame = true;
        }
    }

    internal void BlastStartsExploding_AfterHitByAvatar(BlastScript blastScript, PlayerAvatarScript otherOwner)
    {
        if (!blastExplodedThisFrame)
        {
            PlaySoundEffectByGroup(SFXEventType.BlastStartsExploding_AfterHitByAvatar);
            blastExplodedThisFrame = true;
        }

    }

    internal void BlastStartsExploding_AfterHitByOtherBlast(BlastScript blastScript, BlastScript otherBlast)
    {
        if (!blastExplodedThisFrame)
        { 
            PlaySoundEffectByGroup(SFXEventType.BlastStartsExploding_AfterHitByOtherBlast);
            blastExplodedThisFrame = true;
        }
    }

    internal void GoalWallExplodes(GoalWall goalWall)
    {
        PlaySoundEffectByGroup(SFXEventType.GoalExplodes);
    }

    internal void GoalWallExplodes_Last(GoalWall goalWall)
    {
        // Last = this is the last goal blast in an opened goal, because a goal consists of multiple parts
        PlaySoundEffectByGroup(SFXEventType.GoalExplodes_Last);
    }

    internal void RainWallExplodes(RainPointWall rainWall)
    {
        PlaySoundEffectByGroup(SFXEventType.WallExplodes);
    }

    internal void RainWallExplodes_Final(RainPointWall rainWall)
    {
        PlaySoundEffectByGroup(SFXEventType.WallExplodes_Last);
    }

    /// <summary>
    /// Only lastEvent selects the group; the countdown value and firstEvent do not affect the
    /// sound.
    /// </summary>
    internal void GameStartCountdownUpdated(int startCountdownValue, bool firstEvent, bool lastEvent)
    {
        if (lastEvent)
        {
            PlaySoundEffectByGroup(SFXEventType.GameStartCountdownUpdated_LastEvent);
        }
        else
        {
            PlaySoundEffectByGroup(SFXEventType.GameStartCountdownUpdated);
        }
    }

    /// <summary>
    /// Uses the same last-event split as the start countdown.
    /// </summary>
    internal void GameRestartCountdownUpdated(int startCountdownValue, bool lastEvent)
    {
        if (lastEvent)
        {
            PlaySoundEffectByGroup(SFXEventType.GameRestartCountdownUpdated_LastEvent);
        }
        else
        {
            PlaySoundEffectByGroup(SFXEventType.GameRestartCountdownUpdated);
        }
    }

    internal void GameResumeCountdownUpdated(int startCountdownValue, bool firstEvent, bool lastEvent)
    {
        if (lastEvent)
        {
            PlaySoundEffectByGroup(SFXEventType.GameResumeCountdownUpdated_LastEvent);
        }
        else
        {
            PlaySoundEffectByGroup(SFXEventType.GameResumeCountdownUpdated);
        }
    }

    /// <summary>
    /// The flags are checked in order, so nearlyNewRecord wins when both are true. The
    /// practice-mode group is used only when neither record flag is set.
    /// </summary>
    internal void GameWinnerDecided(bool nearlyNewRecord, bool newRecord)
    {
        if (nearlyNewRecord)
        {
            PlaySoundEffectByGroup(SFXEventType.GameOutcomeDecided_NearlyNewRecordInPractice);
        }
        else if(newRecord)
        {
            PlaySoundEffectByGroup(SFXEventType.GameOutcomeDecided_NewRecordInPractice);
        }
        else if(GlobalData.GameModeIsPracticeMode())
        {
            PlaySoundEffectByGroup(SFXEventType.GameOutcomeDecided_NoRecordInPractice);
        }
        else
        {
            PlaySoundEffectByGroup(SFXEventType.GameOutcomeDecided_Normal);
        }
    }

    /// <summary>
    /// Uses the same priority order as GameWinnerDecided.
    /// </summary>
    internal void WinnerMessageAppearing(bool nearlyNewRecord, bool newRecord)
    {
        if (nearlyNewRecord)
        {
            PlaySoundEffectByGroup(SFXEventType.WinnerMessageAppearing_NearlyNewRecordInPractice);
        }
        else if(newRecord)
        {
            PlaySoundEffectByGroup(SFXEventType.WinnerMessageAppearing_NewRecordInPractice);
        }
        else if (GlobalData.GameModeIsPracticeMode())
        {
            PlaySoundEffectByGroup(SFXEventType.WinnerMessageAppearing_NoRecordInPractice);
        }
        else
        {
            PlaySoundEffectByGroup(SFXEventType.WinnerMessageAppearing_Normal);
        }
    }

    internal void FinalMessageExplosion()
    {
        PlaySoundEffectByGroup(SFXEventType.WinnerMessage_Explosion);
    }

    /// <summary>
    /// hasChanged is true only when going from muted to audible. A volume of 0 stops music at once,
    /// and during game start a non-zero level is only stored. Otherwise, unmuting or having no
    /// current event starts MainMenu music, and any other change rescales the current event's
    /// volume.
    /// </summary>
    internal void setMusicVolume(float volume, bool duringGameStart)
    {
        bool hasChanged = musicVolume == 0f && volume != 0f;
        musicVolume = volume;

        if (musicVolume != 0f)
        {
            if(!duringGameStart)
            {
                if((hasChanged || currentMusicEvent == null))
                {
                    PlayMusicBySoundConnection(MusicEventType.MainMenu); 
                }
                else
                {
                    SoundManager.SetVolumeMusic(musicVolume * currentMusicEvent.volume);
                }
            }
        }
        else
        {
            SoundManager.StopMusicImmediately();
        }
    }

    /// <summary>
    /// A value of 0 makes PlaySoundEffectByGroup return before choosing a clip.
    /// </summary>
    internal void SetSoundVolume(float volume)
    {
        soundVolume = volume;
    }

    /// <summary>
    /// Drops music to 40% of its normal level; e.g. music volume 1 and event volume 0.5 give 0.2.
    /// PutMusicInForegroundMode restores musicVolume × event volume.
    /// </summary>
    public void PutMusicInBackgroundMode()
    {
        if (currentConnection != null && currentMusicEvent != null && musicVolume > 0)
        {
            SoundManager.SetVolumeMusic(musicVolume * 0.4f * currentMusicEvent.volume);
        }
    }

    public void PutMusicInForegroundMode()
    {
        if (currentConnection != null && currentMusicEvent != null && musicVolume > 0)
        {
            SoundManager.SetVolumeMusic(musicVolume * currentMusicEvent.volume);
        }
    }

    /// <summary>
    /// Ends the start-up reduction on every effect; nothing here sets it back to 0.8.
    /// </summary>
    public void AllowFullSoundVolume()
    {
        soundVolumeModifierBeforeStart = 1f;
    }
}
