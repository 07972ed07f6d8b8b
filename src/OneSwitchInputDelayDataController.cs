/*
 * Persists a one-switch input delay index and passes it to OneSwitchManager in steps of 0.05, so
 * index 4 yields 0.2; with nothing saved, index 0 and no delay apply. CustomStart reapplies the
 * saved value.
 */
using I2.Loc;

public class OneSwitchInputDelayDataController : DataController
{
    private const string saveKey = "OneSwitchForcedInputDelay";

    public OneSwitchManager oneSwitchManager;

    public override void reactToSelection(Localize selection, int selectionIndex)
    {
        SetInputDelay(selectionIndex);
    }

    public override int getInitialSelection()
    {
        if (PlayerPrefsWrapper.HasKey(saveKey))
        {
            return PlayerPrefsWrapper.GetInt(saveKey);
        }
        else
        {
            return 0;
        }
    }

    internal override void CustomStart()
    {
        SetInputDelay(getInitialSelection());
    }

    private void SetInputDelay(int index)
    {
        oneSwitchManager.SetForcedInputDelay(index * 0.05f);
        PlayerPrefsWrapper.SetInt(saveKey, index);
    }
}
