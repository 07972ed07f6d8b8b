/*
 * Stores the golden-goal modification for goal mode in a static field, Off until set, and exposes
 * it through GoldenGoalModifier.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class GoalGoldenGoalDataController : DataController {


    private static GoldenGoalModification goldenGoalModification = GoldenGoalModification.Off;

    public List<GoldenGoalModification> options;

    public static GoldenGoalModification GoldenGoalModifier
    {
        get
        {
            return goldenGoalModification;
        }
    }

    public override void reactToSelection(Localize selection, int selectionIndex)
    {
        // The selection index goes straight into options, so the inspector list must follow the
        // menu order.
        GoalGoldenGoalDataController.goldenGoalModification = options[selectionIndex];
    }

    public override int getInitialSelection()
    {
        return 0;
    }

    internal override void CustomStart()
    {
    }
}
