/*
 * Four near-identical controllers keep a playfield size for the arena, goal, rain and trails
 * modes. Each stores the chosen PlayfieldSizeModifier in its own static field, standard until set,
 * so each mode's setting stays separate and lasts while the process runs, but nothing here saves
 * it across restarts. Each reads selectionIndex straight into its own options list, so that list
 * must match the menu order.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class ArenaPlayfieldsizeDataController : DataController {
    private static PlayfieldSizeModifier playfieldSize = PlayfieldSizeModifier.standard;

    public List<PlayfieldSizeModifier> options;

    public static PlayfieldSizeModifier PlayfieldSize
    {
        get
        {
            return playfieldSize;
        }
    }


    public override void reactToSelection(Localize selection, int selectionIndex)
    {
        // An index past the end of options throws ArgumentOutOfRangeException.
        ArenaPlayfieldsizeDataController.playfieldSize = options[selectionIndex];
    }

    public override int getInitialSelection()
    {
        // The menu opens at entry 0 regardless of the static value.
        return 0;
    }

    internal override void CustomStart()
    {
    }
}
/// <summary>
/// Same logic as the arena controller, with a separate static value for goal mode.
/// </summary>
public class GoalPlayfieldsizeDataController : DataController{
    private static PlayfieldSizeModifier playfieldSize = PlayfieldSizeModifier.standard;

    public List<PlayfieldSizeModifier> options;

    public static PlayfieldSizeModifier PlayfieldSize
    {
        get
        {
            return playfieldSize;
        }
    }


    public override void reactToSelection(Localize selection, int selectionIndex)
    {
        GoalPlayfieldsizeDataController.playfieldSize = options[selectionIndex];
    }

    public override int getInitialSelection()
    {
        return 0;
    }

    internal override void CustomStart()
    {
    }
}

/// <summary>
/// Rain mode counterpart with its own static value.
/// </summary>
public class RainPlayfieldsizeDataController : DataController{
    private static PlayfieldSizeModifier playfieldSize = PlayfieldSizeModifier.standard;

    public List<PlayfieldSizeModifier> options;

    public static PlayfieldSizeModifier PlayfieldSize
    {
        get
        {
            return playfieldSize;
        }
    }
    

    public override void reactToSelection(Localize selection, int selectionIndex)
    {
        RainPlayfieldsizeDataController.playfieldSize = options[selectionIndex];
    }

    public override int getInitialSelection()
    {
        return 0;
    }

    internal override void CustomStart()
    {
    }
}

/// <summary>
/// Trails mode counterpart with its own static value.
/// </summary>
public class TrailsPlayfieldSizeDataController : DataController
{
    private static PlayfieldSizeModifier playfieldSize = PlayfieldSizeModifier.standard;

    public List<PlayfieldSizeModifier> options;

    public static PlayfieldSizeModifier PlayfieldSize
    {
        get
        {
            return playfieldSize;
        }
    }


    public override void reactToSelection(Localize selection, int selectionIndex)
    {
        TrailsPlayfieldSizeDataController.playfieldSize = options[selectionIndex];
    }

    public override int getInitialSelection()
    {
        return 0;
    }

    internal override void CustomStart()
    {
    }

}
