/*
 * Persists the chosen collision-sound option under its own PlayerPrefs key and hands it to
 * setSoundSetting at start and on each change; without a saved value the selection defaults to 1.
 */
using I2.Loc;

public class CollisionSoundDataController : DataController
{
    private const string saveKey = "CollisionSoundDataSaveKey";

    public override void reactToSelection(Localize selection, int selectionIndex)
    {
        // Saved before applying so the choice survives restarts and CustomStart can reuse it.
        PlayerPrefsWrapper.SetInt(saveKey, selectionIndex);

        setSoundSetting(selectionIndex);
    }

    public override int getInitialSelection()
    {
        return getSavedSetting();
    }

    internal override void CustomStart()
    {
        setSoundSetting(getSavedSetting());
    }

    private int getSavedSetting()
    {
        if (PlayerPrefsWrapper.HasKey(saveKey))
        {
            return PlayerPrefsWrapper.GetInt(saveKey);
        }
        return 1;//1 is the default setting
    }

    private void setSoundSetting(int selection)
    {
    }
}
