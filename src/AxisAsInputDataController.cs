/*
 * Maps a two-entry toggle onto GlobalData's axis-input flag: index 1 allows axis input, any other
 * index disallows it, and the initial selection reads the flag back.
 */
using I2.Loc;

public class AxisAsInputDataController : DataController
{
    public override void reactToSelection(Localize selection, int selectionIndex)
    {
        if (selectionIndex == 1)
        {
            GlobalData.SetAxisInputAllowed(true);
        }
        else
        {
            GlobalData.SetAxisInputAllowed(false);
        }
    }

    public override int getInitialSelection()
    {
        if (GlobalData.AxisInputAllowed)
        {
            return 1;
        }
        return 0;
    }

    internal override void CustomStart()
    {
    }
}
