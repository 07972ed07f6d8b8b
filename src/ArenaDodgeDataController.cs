/*
 * Stores the dodge behavior picked in the arena menu in a static field read through DodgeBehavior;
 * index 0 maps to standard and index 1 to off.
 */
using UnityEngine;
using I2.Loc;

public class ArenaDodgeDataController : DataController {
    private static DodgeModifiedBehavior dodgeBehavior = DodgeModifiedBehavior.standard;

    public static DodgeModifiedBehavior DodgeBehavior
    {
        get
        {
            return dodgeBehavior;
        }
    }

    public override void reactToSelection(Localize selection, int selectionIndex)
    {
        // Any other index leaves the previous value in place instead of resetting it to standard.
        if(selectionIndex == 0)
        {
            ArenaDodgeDataController.dodgeBehavior = DodgeModifiedBehavior.standard;
        }
        else if(selectionIndex == 1)
        {
            ArenaDodgeDataController.dodgeBehavior = DodgeModifiedBehavior.off;
        }
    }

    public override int getInitialSelection()
    {
        return 0;
    }

    internal override void CustomStart()
    {
    }
}
