/*
 * Saves and applies the music volume as an index of tenths, default 10 meaning full volume.
 * CustomStart applies the stored index with the startup flag set, while menu selections apply it
 * without. getCurrentlySetVolume lets other code read the saved volume, for example index 7 gives
 * 0.7.
 */
using UnityEngine;
using I2.Loc;

public class MusicVolumeDataController : DataController {
    public AudioManager audioManager;

    public const string saveKey = "musicVolumeSaveKey";


    public override void reactToSelection(Localize selection, int selectionIndex)
    {
        SetMusicVolume(selectionIndex, false);
    }


    public override int getInitialSelection()
    {
        if (PlayerPrefsWrapper.HasKey(saveKey))
        {
            return PlayerPrefsWrapper.GetInt(saveKey);
        }
        else
        {
            return 10;
        }
    }

    public static float getCurrentlySetVolume()
    {
        if (PlayerPrefsWrapper.HasKey(saveKey))
        {
            return (PlayerPrefsWrapper.GetInt(saveKey) * 0.1f);
        }
        else
        {
            return 1f;
        }
    }

    internal override void CustomStart()
    {
        SetMusicVolume(getInitialSelection(), true);
    }

    private void SetMusicVolume(int index, bool duringGameStart)
    {
        audioManager.setMusicVolume(index * 0.1f, duringGameStart);
        // Every application also saves, so on first run CustomStart writes the default 10 back.
        PlayerPrefsWrapper.SetInt(saveKey, index);
    }
}
