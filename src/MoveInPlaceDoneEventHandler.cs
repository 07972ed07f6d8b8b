/// <summary>
/// Raised by MoveInPlaceWithCurve when a slide in or out is done.
/// </summary>
public delegate void MoveInPlaceDoneEventHandler();
