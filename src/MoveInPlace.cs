/*
 * Slides an object from invisiblePosition to visiblePosition after a delay, moving fast while far
 * away and slowing as it nears the target.
 */
using UnityEngine;

public class MoveInPlace : MonoBehaviour
{
    public Vector3 visiblePosition;
    public Vector3 invisiblePosition;
    private MovementState state = MovementState.idle;
    
    public float appearingDuration;
    private float appearingTimePassed;
    public float minimumSpeedPerSecond;
    public float maximumSpeedPerSecond;
    public float speedLerpMultiplyer;
    
    //values to calculate
    private float maximumDistance;

    enum MovementState
    { 
        idle,
        appearing,
    }
    
    private void Start()
    {
        // Full path length, used to normalize the remaining distance each frame.
        var offset = visiblePosition - invisiblePosition;
        maximumDistance = Mathf.Abs(Vector3.Magnitude(offset));
    }

    /// <summary>
    /// Activates the object at the start point. The clock begins at minus the delay, so Update
    /// waits until it turns positive.
    /// </summary>
    public void moveToVisiblePosition(float delay)
    {
        state = MovementState.appearing;
        appearingTimePassed = -delay;
        transform.localPosition = invisiblePosition;
        gameObject.SetActive(true);
    }

    private void Update()
    {
        if (state == MovementState.appearing)
        {
            appearingTimePassed += Time.deltaTime;
            
            var currentPosition = transform.localPosition;
            
            if (appearingTimePassed > 0f && currentPosition != visiblePosition)
            {
                var diffVector = visiblePosition - currentPosition;
                var diff = Mathf.Abs(Vector3.Magnitude(diffVector));
                // Speed falls from the maximum toward the minimum as the remaining fraction
                // shrinks. For example, with min 1, max 5, multiplier 1 and half the path left,
                // the speed is 3 per second. Multipliers above 1 keep full speed until the scaled
                // fraction drops below 1.
                var speedInterpolated = Mathf.Lerp(minimumSpeedPerSecond, maximumSpeedPerSecond, speedLerpMultiplyer * (diff / maximumDistance));
                var movement = Time.deltaTime * speedInterpolated;
                // Snaps to the target when this frame's step would overshoot it, which ends the
                // animation.
                if (diff < movement)
                {
                    transform.localPosition = visiblePosition;
                    state = MovementState.idle;
                }
                else
                {
                    transform.localPosition = currentPosition + (diffVector.normalized * movement);
                }
            }
        }
    }

    public void deactivateGameObject()
    {
        gameObject.SetActive(false);
    }
}
