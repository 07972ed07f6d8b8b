/*
 * Saves the one-switch scanning speed index and hands OneSwitchManager 0.5 plus 0.25 per step; the
 * default index 2 gives 1.0 and index 0 gives 0.5. CustomStart applies the stored or default index
 * at startup.
 */
using I2.Loc;

public class OneSwitchScanningSpeedController : DataController
{
    private const string saveKey = "OneSwitchScanningSpeed";

    public OneSwitchManager oneSwitchManager;

    public override void reactToSelection(Localize selection, int selectionIndex)
    {
        SetScanningSpeed(selectionIndex);
    }

    public override int getInitialSelection()
    {
        if (PlayerPrefsWrapper.HasKey(saveKey))
        {
            return PlayerPrefsWrapper.GetInt(saveKey);
        }
        else
        {
            return 2;
        }
    }

    internal override void CustomStart()
    {
        SetScanningSpeed(getInitialSelection());
    }

    private void SetScanningSpeed(int index)
    {
        oneSwitchManager.SetScanningSpeed(0.5f + index * 0.25f);
        PlayerPrefsWrapper.SetInt(saveKey, index);
    }
}
