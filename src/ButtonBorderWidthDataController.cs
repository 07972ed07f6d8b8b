/*
 * Each menu step is two percent of GUI border width, so index 3 sets 6, and reading back halves
 * the user setting and truncates it.
 */
using I2.Loc;

public class ButtonBorderWidthDataController : DataController
{
    public override void reactToSelection(Localize selection, int selectionIndex)
    {
        GlobalData.setGuiBorderPercentage(selectionIndex * 2);
    }

    public override int getInitialSelection()
    {
        return (int)(GlobalData.getGuiBorderPercentageSetByUser() / 2f);
    }

    internal override void CustomStart()
    {
    }
}
