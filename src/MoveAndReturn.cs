/*
 * Knocks an object out of place and eases it back. TriggerMovement jumps it by movementOffset.
 * Update then moves it linearly back to its resting position over timeToMoveBack seconds. It uses
 * unscaled time, so changing Time.timeScale does not slow or stop the return.
 */
using UnityEngine;

using UnityEngine.UI;



public class MoveAndReturn : MonoBehaviour {

    public Vector3 movementOffset = Vector2.zero;
    public float timeToMoveBack = 1f;
    Vector3 normalPosition;
    Vector3 outOfPlacePosition;

    bool currentlyMoving = false;
    float movementStartTime;

    public NXstickSymbolVisualizer masterStick;
    // Use this for initialization
    void Awake ()
    {
        normalPosition = transform.localPosition;
        // The offset position is fixed here, so later changes Update makes to normalPosition.x do
        // not move it.
        outOfPlacePosition = normalPosition + movementOffset;
	}

    // Update is called once per frame
    void Update()
    {
        // can be an issue with UniMouseCursor ect.
        if (masterStick != null && normalPosition.x != masterStick.forceNormalXPositionTo)
        {
            // The resting x follows masterStick's forced x every frame, including while the object
            // is not moving.
            normalPosition.x = masterStick.forceNormalXPositionTo;
        }

        if (currentlyMoving)
        {

            float passedTime = Time.unscaledTime - movementStartTime;
            float fraction = passedTime / timeToMoveBack;
            transform.localPosition = Vector3.Lerp(outOfPlacePosition, normalPosition, fraction);
            // Lerp clamps fraction at 1, so the frame that passes the end already places the
            // object at rest. For example, with timeToMoveBack 1 and 0.25 s passed, the object is
            // a quarter of the way back.
            if (fraction > 1f)
            {
                currentlyMoving = false;
            }
        }
    }

    internal void CancelAllMovement()
    {
        currentlyMoving = false;
        transform.localPosition = normalPosition;
    }

    public void TriggerMovement()
    {
        currentlyMoving = true;
        movementStartTime = Time.unscaledTime;
        transform.localPosition = outOfPlacePosition;
    }

    public bool IsMoving()
    {
        return currentlyMoving;
    }
}
