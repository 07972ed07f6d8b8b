/*
 * Moves a background graphic between a bottom and a right local position over a quarter second.
 * moveToBottom and moveToRight start or reverse a move, and Update advances it each frame with
 * Slerp by elapsed fraction, snapping to the end point once time runs out. A reversal shifts the
 * start time so the graphic continues from where it is instead of jumping.
 */
using UnityEngine;

public class MenuBackgroundRailGraphic : MonoBehaviour {
    private enum MovementState { movingFromRightToBottom,  movingFromBottomToRight, rightReached, bottomReached }

    private const float moveBetweenBottomAndRightDuration = 0.25f;
    /// <summary>
    /// Time.time when the current move began; after a reversal it lies in the past so the move
    /// resumes partway.
    /// </summary>
    private float moveBetweenBottomAndRightStartTime;


    Vector3 bottomLocalPosition = new Vector3(0, -5150, 50);
    Vector3 rightLocalPosition = new Vector3(4300, -1700, 50);

    /// <summary>
    /// Begins in the right-reached state; this class does not place the transform there until a
    /// move ends.
    /// </summary>
    MovementState state = MovementState.rightReached;


	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
        if (state == MovementState.movingFromBottomToRight)
        {
            if (Time.time - moveBetweenBottomAndRightStartTime > moveBetweenBottomAndRightDuration)
            {
                state = MovementState.rightReached;
                transform.localPosition = rightLocalPosition;
                Debug.Log("rightReached");
            }
            else
            {
                // For example 0.1 s after the start, fraction is 0.1 / 0.25 = 0.4.
                float fraction = (Time.time - moveBetweenBottomAndRightStartTime) / moveBetweenBottomAndRightDuration;
                transform.localPosition = Vector3.Slerp(bottomLocalPosition, rightLocalPosition, fraction);
                Debug.Log("goingRight");
            }
        }
        else if (state == MovementState.movingFromRightToBottom)
        {
            if (Time.time - moveBetweenBottomAndRightStartTime > moveBetweenBottomAndRightDuration)
            {
                state = MovementState.bottomReached;
                transform.localPosition = bottomLocalPosition;
            }
            else
            {
                float fraction = (Time.time - moveBetweenBottomAndRightStartTime) / moveBetweenBottomAndRightDuration;
                transform.localPosition = Vector3.Slerp(rightLocalPosition, bottomLocalPosition, fraction);
            }
        }
	}

    public void moveToBottom()
    {
        // Calls while the graphic is already at or heading toward the bottom do nothing.
        if(state == MovementState.rightReached)
        {
            state = MovementState.movingFromRightToBottom;
            moveBetweenBottomAndRightStartTime = Time.time;
        }
        else if(state == MovementState.movingFromBottomToRight)
        {
            state = MovementState.movingFromRightToBottom;
            // Mirrors the progress: if 0.1 s of the 0.25 s move had passed, the start is set 0.15
            // s in the past, so the reverse move resumes at fraction 0.6, the same point on the
            // path.
            moveBetweenBottomAndRightStartTime = (Time.time - (moveBetweenBottomAndRightDuration - (Time.time - moveBetweenBottomAndRightStartTime)));
        }
    }

    public void moveToRight()
    {
        if (state == MovementState.bottomReached)
        {
            state = MovementState.movingFromBottomToRight;
            moveBetweenBottomAndRightStartTime = Time.time;
        }
        else if(state == MovementState.movingFromRightToBottom)
        {
            state = MovementState.movingFromBottomToRight;
            moveBetweenBottomAndRightStartTime = (Time.time - (moveBetweenBottomAndRightDuration - (Time.time - moveBetweenBottomAndRightStartTime)));
        }
    }
}
