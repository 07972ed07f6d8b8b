/*
 * Stores the trails mode dodge behavior chosen in the menu in a static field, standard until set,
 * and exposes it through DodgeBehavior.
 */
using UnityEngine;
using I2.Loc;

public class TrailsDodgeDataController : DataController {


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
        // Four entries: 1 is noShots, 2 onlyShots and 3 off, while 0 and any other index give
        // standard, so the menu order must match this mapping.
        if (selectionIndex == 1)
        {
            TrailsDodgeDataController.dodgeBehavior = DodgeModifiedBehavior.noShots;
        }
        else if (selectionIndex == 2)
        {
            TrailsDodgeDataController.dodgeBehavior = DodgeModifiedBehavior.onlyShots;
        }
        else if (selectionIndex == 3)
        {
            TrailsDodgeDataController.dodgeBehavior = DodgeModifiedBehavior.off;
        }
        else
        {
            TrailsDodgeDataController.dodgeBehavior = DodgeModifiedBehavior.standard;
        }
    }

    public override int getInitialSelection()
    {
        // The menu opens at entry 0 even when the static value holds an earlier choice.
        return 0;
    }

    internal override void CustomStart()
    {
    }
}
