/*
 * Base for menu option handlers: give an initial index, react to each selection, and run
 * CustomStart setup.
 */
using UnityEngine;
using I2.Loc;

public abstract class DataController : MonoBehaviour
{
    public abstract void reactToSelection(Localize selection, int selectionIndex);

    public abstract int getInitialSelection();

    internal abstract void CustomStart();
}
