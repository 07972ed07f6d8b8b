/*
 * Keeps the trails-mode sphere-quantity choice in a static field, readable through SphereQuantity.
 * Each spinner selection replaces it with options[selectionIndex], so options must cover every
 * spinner index.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;

public class TrailsSphereQuantityDataController : DataController
{
    public List<SphereQuantityModification> options;
    static SphereQuantityModification sphereQuantity = SphereQuantityModification.standard;

    public static SphereQuantityModification SphereQuantity
    {
        get { return sphereQuantity; }
    }
    public override void reactToSelection(Localize selection, int selectionIndex)
    {
        sphereQuantity = options[selectionIndex];
    }

    public override int getInitialSelection() => 0;

    internal override void CustomStart()
    {
        
    }
}
