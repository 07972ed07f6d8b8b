/*
 * Keeps the rain-mode center-wall choice in a static field, readable through RainWallModification
 * and off until a selection arrives. Each selection takes options[selectionIndex], so options must
 * cover every spinner index.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;

public class RainCenterWallDataController : DataController
{
    public List<RainWallModification> options;
    static RainWallModification rainWallModification = RainWallModification.off;

    public static RainWallModification RainWallModification
    {
        get { return rainWallModification; }
    }
    public override void reactToSelection(Localize selection, int selectionIndex)
    {
        rainWallModification = options[selectionIndex];
    }

    public override int getInitialSelection() => 0;

    internal override void CustomStart()
    {
       
    }
}
