/*
 * Moves an avatar around a circle at a speed that a press boosts and that then decays back, and
 * records each step's position and arrow angle in a ring buffer. StartCustom sizes that buffer and
 * runs hundreds of silent steps so the avatar begins at a random point on the circle. Each later
 * FixedUpdateCustom turns the circle step into a Rigidbody velocity and computes three trail
 * points behind the avatar at base speed. stopMoving, adjustDistanceToCenter and moveAgain pause
 * the motion, rescale the avatar's distance to the main circle's zoom and resume it.
 */
using UnityEngine;

public class CircleAvatar : MonoBehaviour
{

    public static float avatarScaleFactor = 0.65f;
    public static float screenHeightInWorldUnits = 500.0f;
    public RageSpline center;
    public RageSpline arrow;
    public CircleAvatarTrailController trailController;
    public GameObject mainCircle;
    public GameObject circler;
    public GameObject circlerArrow;
    public GameObject circleMaster;
    public int screenHeight;
    public circleAvatarState state;
    public int delayBeforeFirstTrailComponent;
    public int delayBetweenTrailComponents;
    float normalMainCircleZoom = 60f;

    /// <summary>
    /// Ring buffers indexed by addingIndexRecorders, which points at the slot the next step writes;
    /// getFollowPosition and getFollowRotation read backwards from it.
    /// </summary>
    Vector3[] positionsPathRecorder;
    Vector3[] rotationsRecorder;
    int numberOfEntrysRecorders;
    int addingIndexRecorders;

    public float smoothingFactor = 0.5f;

    int numberOfComponents = 3;

    float avatarGrindingAngle;
    public float distanceToGrindingRail;
    public float ownSpeed = 25f;
    public float originalOwnSpeed = 30f;
    float highSpeed;
    public float angleDirection = -1f;
    public Vector3 lastCirclingPosition;


    Vector3[] trailPositions = new Vector3[3];
    Vector3[] trailAngles = new Vector3[3];


    public void StartCustom()
    {
        // The buffer holds twice the span of all trail delays plus 20 spare entries. With delays
        // of 5 before and 10 between, this gives (3 × 10 + 5) × 2 + 20 = 90.
        numberOfEntrysRecorders = (numberOfComponents * delayBetweenTrailComponents + delayBeforeFirstTrailComponent) * 2 + 20;
        positionsPathRecorder = new Vector3[numberOfEntrysRecorders];
        rotationsRecorder = new Vector3[numberOfEntrysRecorders];
        addingIndexRecorders = 0;

        trailController.initialize((Color32)center.GetFillColor1(), delayBeforeFirstTrailComponent, delayBetweenTrailComponents, numberOfComponents);

        // Random.Range with int bounds excludes the upper one, so 650 to 1299 steps run.
        // duringStart keeps the Rigidbody and the trail controller untouched while the buffers
        // fill.
        int roundsToMove = UnityEngine.Random.Range(650, 1300);
        for (int i = 0; i < roundsToMove; ++i)
        {
            FixedUpdateCustom(true, true);
        }

        // Offset 1 is the newest recorded entry, so the avatar starts at the last simulated
        // position and arrow angle before the trail controller takes its initial positions and the
        // forced update builds both meshes.
        lastCirclingPosition = getFollowPosition(1);
        transform.eulerAngles = getFollowRotation(1);
        trailController.takeInitialPositions();
        UpdateCustom(true);
    }

    public void UpdateCustom()
    {
        UpdateCustom(false);
    }

    void UpdateCustom(bool forceUpdate)
    {
        if (screenHeight != ScreenSimulator.GetScreenHeight() || forceUpdate)
        {
            DensityAndAliasingChooser chooser = DensityAndAliasingChooser.getPlayerAvatarChooser();
            float ownScale = avatarScaleFactor * (ScreenSimulator.GetScreenHeight() / screenHeightInWorldUnits);
            DensityAndAliasingData dataAvatar = chooser.getBestDensityAndAliasingDataFor(ownScale);
            DensityAndAliasingData dataSmoothing = chooser.getBestDensityAndAliasingDataFor(smoothingFactor * ScreenSimulator.GetScreenHeight() / screenHeightInWorldUnits);
            center.SetVertexCount(dataAvatar.VertexDensity * 4);
            center.SetAntialiasingWidth(dataSmoothing.AliasingWidth);
            center.RefreshMesh();

            arrow.SetVertexCount(dataAvatar.VertexDensity * 4);
            arrow.SetAntialiasingWidth(dataSmoothing.AliasingWidth);
            arrow.RefreshMesh();

            screenHeight = ScreenSimulator.GetScreenHeight();
        }
    }

    public Vector3 getTrailPosition(int index)
    {
        return trailPositions[index];
    }

    public Vector3 getTrailAngle(int index)
    {
        return trailAngles[index];
    }

    public float GetCurrentSpeed()
    {
        return ownSpeed;
    }

    public enum circleAvatarState { circling = 0, idle = 1, adjustingPosition = 2 };

    public void FixedUpdateCustom(bool duringStart, bool updateFollowingTrail)
    {
        if (state == circleAvatarState.circling)
        {
            // A press boost decays by 1.4% of the excess each step: 1030 against a base of 30
            // becomes 1030 − 14 = 1016. The clamp stops it from dropping below the base.
            if (ownSpeed > originalOwnSpeed)
            {
                ownSpeed = ownSpeed - 0.014f * (ownSpeed - originalOwnSpeed);
                if (ownSpeed < originalOwnSpeed)
                {
                    ownSpeed = originalOwnSpeed;
                }
            }

            // Converts linear speed into degrees per second for a circle of radius
            // distanceToGrindingRail (speed / radius in radians, times 180 / π); angleDirection
            // sets the turning sense.
            avatarGrindingAngle = ownSpeed * 180 * angleDirection / (distanceToGrindingRail * Mathf.PI);

            // The circler is stepped forward, put back, turned to face its direction of travel
            // from the old spot, and only then placed at the new position, so the recorded arrow
            // angle matches the movement.
            Vector3 oldPosition = circler.transform.localPosition;
            circler.transform.RotateAround(circleMaster.transform.localPosition, Vector3.forward, avatarGrindingAngle * Time.fixedDeltaTime);
            Vector3 newPosition = circler.transform.localPosition + new Vector3(0f, 0f, 0f);
            circler.transform.localPosition = oldPosition;
            circler.transform.LookAt(circler.transform.position + (newPosition - oldPosition), Vector3.back);
            rotationsRecorder[addingIndexRecorders] = circlerArrow.transform.eulerAngles;
            Vector3 oldAngle = circlerArrow.transform.eulerAngles;
            circler.transform.localPosition = newPosition;

            positionsPathRecorder[addingIndexRecorders] = newPosition;
            addingIndexRecorders++;
            if (addingIndexRecorders >= numberOfEntrysRecorders)
            {
                addingIndexRecorders = 0;
            }


            // Trail points come from rotating the circler backwards at base speed, not boosted
            // speed. Each point adds its delay in steps plus one extra step used to aim it. With 5
            // before and 10 between, the three points sit 6, 17 and 28 steps behind.
            float trailAvatarGrindingAngle = -1f * originalOwnSpeed * delayBeforeFirstTrailComponent * 180 * angleDirection / (distanceToGrindingRail * Mathf.PI);

            for (int i = 0; i < numberOfComponents; ++i)
            {

                circler.transform.RotateAround(circleMaster.transform.localPosition, Vector3.forward, trailAvatarGrindingAngle * Time.fixedDeltaTime);
                Vector3 oldPositionTrailCircler = circler.transform.localPosition;
                trailAvatarGrindingAngle = -1f * originalOwnSpeed * 180 * angleDirection / (distanceToGrindingRail * Mathf.PI);
                circler.transform.RotateAround(circleMaster.transform.localPosition, Vector3.forward, trailAvatarGrindingAngle * Time.fixedDeltaTime);
                circler.transform.LookAt(circler.transform.position + (oldPositionTrailCircler - circler.transform.localPosition), Vector3.back);

                trailPositions[i] = circler.transform.localPosition;
                trailAngles[i] = circlerArrow.transform.eulerAngles;


                trailAvatarGrindingAngle = -1f * originalOwnSpeed * delayBetweenTrailComponents * 180 * angleDirection / (distanceToGrindingRail * Mathf.PI);
            }

            // Restoring the circler undoes the trail probing; the avatar itself reaches
            // newPosition through the Rigidbody velocity, covering the gap in one fixed step.
            circler.transform.localPosition = newPosition;
            if (!duringStart)
            {
                GetComponent<Rigidbody>().velocity = (newPosition - transform.localPosition) / Time.fixedDeltaTime;
            }
            transform.eulerAngles = oldAngle;
            if (!duringStart)
            {
                trailController.updateMovementsAndRotationStart(duringStart);
            }
        }
    }

    /// <summary>
    /// Returns the entry recorded position steps ago, with 1 the newest. With the write index at 2,
    /// offset 5 and 90 entries, it wraps to 2 − 5 + 90 = 87; offsets from 1 to the buffer length
    /// are valid.
    /// </summary>
    public Vector3 getFollowPosition(int position)
    {
        if (addingIndexRecorders - position >= 0)
        {
            return positionsPathRecorder[addingIndexRecorders - position];
        }
        else
        {
            return positionsPathRecorder[addingIndexRecorders - position + numberOfEntrysRecorders];
        }
    }

    public Vector3 getFollowRotation(int position)
    {
        if (addingIndexRecorders - position >= 0)
        {
            return rotationsRecorder[addingIndexRecorders - position];
        }
        else
        {
            return rotationsRecorder[addingIndexRecorders - position + numberOfEntrysRecorders];
        }
    }

    public void stopMoving()
    {
        state = circleAvatarState.adjustingPosition;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        //Avatar Position should be last correct position now;
        lastCirclingPosition = transform.localPosition;
        trailController.stopMoving();
    }

    public void adjustDistanceToCenter()
    {
        // Scales the stored circling position by the main circle's x scale over 60, so a scale of
        // 90 moves the avatar 1.5 times as far from the centre while its z stays.
        float factor = mainCircle.transform.localScale.x / normalMainCircleZoom;
        Vector3 newPosition = lastCirclingPosition * factor;
        transform.localPosition = new Vector3(newPosition.x, newPosition.y, transform.localPosition.z);
        trailController.adjustDistanceToCenter(factor);
    }

    public void moveAgain()
    {
        state = circleAvatarState.circling;
    }

    public void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            ownSpeed = ownSpeed + 1000f;
            AudioManager.Instance.TouchedMainMenuAvatar(ownSpeed);
        }
    }

    internal void ResetForAppearingStartPosition()
    {
        ownSpeed = originalOwnSpeed;
        circler.transform.localPosition = lastCirclingPosition;
        adjustDistanceToCenter();
    }
}
