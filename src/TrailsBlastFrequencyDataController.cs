/*
 * Keeps the trails mode blast frequency as a static value, standard until chosen, that other code
 * reads through BlastFrequency.
 */
using System.Collections.Generic;
using I2.Loc;

public class TrailsBlastFrequencyDataController : DataController {

    private static BlastFrequencyModification blastFrequency = BlastFrequencyModification.standard;

    public List<BlastFrequencyModification> options;

    public static BlastFrequencyModification BlastFrequency
    {
        get
        {
            return blastFrequency;
        }
    }


    public override void reactToSelection(Localize selection, int selectionIndex)
    {
        // selectionIndex indexes options directly, so the inspector list must follow the menu
        // order.
        TrailsBlastFrequencyDataController.blastFrequency = options[selectionIndex];
    }

    public override int getInitialSelection()
    {
        return 0;
    }

    internal override void CustomStart()
    {
    }
}
