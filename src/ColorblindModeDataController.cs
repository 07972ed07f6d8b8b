/*
 * Mirrors GlobalData's colorblind flag in a two-entry option: index 0 turns the mode off, every
 * other index turns it on, and the initial selection reflects the current flag.
 */
using I2.Loc;

public class ColorblindModeDataController : DataController
{

    public override int getInitialSelection()
    {
        if (GlobalData.IsColorblindModeActivated())
        {
            return 1;
        }
        return 0;
    }

    public override void reactToSelection(Localize selection, int selectionIndex)
    {
        if(selectionIndex == 0)
        {
            GlobalData.SetColorblindModeActivated(false);
        }
        else
        {
            GlobalData.SetColorblindModeActivated(true);
        }
    }

    internal override void CustomStart()
    {
    }
}
