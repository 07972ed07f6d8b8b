/*
 * Holds the dodge behavior chosen in the goal mode menu in a static field, exposed through
 * DodgeBehavior and starting as standard.
 */
using UnityEngine;
using I2.Loc;

public class GoalDodgeDataController : DataController {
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

        // Index 1 selects fly and index 2 off; 0 and any other index fall back to standard, unlike
        // the arena controller, which ignores unknown indices.
        if(selectionIndex == 1)
        {
            GoalDodgeDataController.dodgeBehavior = DodgeModifiedBehavior.fly;
        }
        else if(selectionIndex == 2)
        {
            GoalDodgeDataController.dodgeBehavior = DodgeModifiedBehavior.off;
        }
        else
        {
            GoalDodgeDataController.dodgeBehavior = DodgeModifiedBehavior.standard;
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
