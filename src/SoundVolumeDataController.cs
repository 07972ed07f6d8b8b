/*
 * Stores the sound volume as an index of tenths, default 10 for full volume, and applies it
 * through AudioManager both at start and on each selection. Every application also rewrites the
 * saved index; for example index 4 gives 0.4.
 */
using I2.Loc;

public class SoundVolumeDataController : DataController
{
    public AudioManager audioManager;

    public const string saveKey = "soundVolumeSaveKey";

    public override void reactToSelection(Localize selection, int selectionIndex)
    {
        SetSoundVolume(selectionIndex);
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

    internal override void CustomStart()
    {
        SetSoundVolume(getInitialSelection());
    }

    private void SetSoundVolume(int index)
    {
        audioManager.SetSoundVolume(index * 0.1f);
        PlayerPrefsWrapper.SetInt(saveKey, index);
    }
}
