/*
 * Keeps the trails-mode sphere spawn-position choice in a static field, readable through
 * SpawnPosition. Each spinner selection overwrites it with options[selectionIndex], so options
 * must cover every spinner index.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;

public class TrailsSphereSpawnPositionDataController : DataController
{
    public List<SphereSpawnPositionModification> options;
    static SphereSpawnPositionModification spawnPosition = SphereSpawnPositionModification.standard;

    public static SphereSpawnPositionModification SpawnPosition
    {
        get { return spawnPosition; }
    }
    public override void reactToSelection(Localize selection, int selectionIndex)
    {
        spawnPosition = options[selectionIndex];
    }

    public override int getInitialSelection() => 0;

    internal override void CustomStart()
    {
        
    }
}
