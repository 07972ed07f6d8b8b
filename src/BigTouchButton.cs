using UnityEngine;
using System.Collections.Generic;
using ClipperLib;

/// <summary>
/// One player zone fed by many MicroButton cells. Each press flag is set by the cells and cleared
/// by the reader on every call, so each getter must be called once per frame.
/// </summary>
public class BigTouchButton : MonoBehaviour, SingleButtonInput {

	public RageSpline bigBackground;
	private ColorContainer color;
	private List<Vector3> originalMesh;
	private ColorContainer originalColor;

    //for some reason I really didn't get it spent a while finger on top. It definitely did not recognize it for 3-4 frames, only showed up in restart counter
    //so for safety, let them be fingered on top of for a couple of frames max after losing contact
    private int fingerOnButton=0;
    /// <summary>
    /// Every contact resets the counter to 4. getAndResetFingerIsStayingOnButton uses up one per
    /// call, so the zone still counts as pushed for up to 4 calls after the finger leaves.
    /// </summary>
    private const int fingerOnButtonBufferFrames = 4;

	public float TimeOfCreation() {
		return timeOfCreation;
	}

	private bool usedByPlayer;

	//this is for situations where the is no human input because pressure sensitive things don't cause an input press (unless you stand on them for a long while in the future)
	private const float minimumTimeBetweenHumanToSimulatedInput = 20;
	/// <summary>
	/// Starting at -20 makes the idle check in getAndResetWasPressed true as soon as
	/// realtimeSinceStartup is above 0, so demo simulation need not wait 20 s after startup.
	/// </summary>
	private float timeOfLastHumanInput = -minimumTimeBetweenHumanToSimulatedInput;
	private float timeOfCreation = -1;



	//to have the visual cues if someone can use this
	public bool ControllerIsCurrentlyConnectedForInGameVisualizationPurposes() {
		return true;// this is really only called if the touch button is used by a player, so we don't care if currently its not connected!
	}

	public void UpdateTimeOfCreation() {
		timeOfCreation = Time.unscaledTime;
        // A new zone gets the full 8 s removal window, counted from its creation.
        timeOfPadLastSeenConnectedInPlayerSelectScreen = timeOfCreation;
	}

	public ColorContainer Color {
		get {
			return color;
		}
	}

	public bool GetAndResetWasPressedThisFrame() {
		return getAndResetWasPressed();
	}

	/// <summary>
	/// Uses its own flag pair so that the restart counter and the game each see the same press
	/// once. Only a rising edge returns true.
	/// </summary>
	public bool wasPressedForRestartCounter() {
		if (pressedThisFrameForRestartCounter && !pressedLastFrameForRestartCounter) {
			pressedLastFrameForRestartCounter = pressedThisFrameForRestartCounter;
			pressedThisFrameForRestartCounter = false;
			return true;
		} else {
			pressedLastFrameForRestartCounter = pressedThisFrameForRestartCounter;
			pressedThisFrameForRestartCounter = false;
			return false;
		}

	}

	public string getDescription() {
		return "Touch";
	}

	public bool equalInput(SingleButtonInput otherInput) {
		return otherInput.Equals(this);
	}


	//x values between -5.5 and 5.5
	public void setPointsForMeshAndColor(List<Vector3> points, ColorContainer color) {
		// Trims or pads the spline until it has the same point count as the list. An empty list
		// removes every point.
		while (bigBackground.GetPointCount() > points.Count) {
			bigBackground.RemovePoint(bigBackground.GetPointCount() - 1);
		}
		while (bigBackground.GetPointCount() < points.Count) {
			bigBackground.AddPoint(0, Vector3.one);
		}
		for (int i = 0; i < points.Count; i++) {
			// Each point's handles aim at its neighbours, wrapping around the closed shape. With 4
			// points, point 0 gets previous = points[3] and next = points[1].
			Vector3 next = points[(i + 1) % points.Count];
			Vector3 previous = points[(i - 1 + points.Count) % points.Count];
			bigBackground.SetPoint(i, points[i], previous - points[i], next - points[i]);
		}

		this.color = color;
		bigBackground.SetFillColor1(color.Color);

		bigBackground.RefreshMesh();

	}

	public void setColorOnly(ColorContainer color) {
		this.color = color;
		bigBackground.SetFillColor1(color.Color);
		bigBackground.RefreshMesh();
	}

	public void stopCurrentMicroButtonHighlighting() {
		MicroButtonManager.Instance.stopHighlightingFor(this);
	}

	public void setOriginalMeshAndColor(List<Vector3> points, ColorContainer color) {
		originalMesh = points;
		originalColor = color;
		setPointsForMeshAndColor(points, color);
	}

	//usually called from MicroButton
	public void recordButtonPress(MicroButton source) {
        // This only refreshes the grace frames and the source cell. It does not set
        // pressedThisFrame, so no press gets reported from here.
        fingerOnButton = fingerOnButtonBufferFrames;

        lastActuallyPressedMicroButton_NoDemoMode = source;
    }

	public void recordButtonPressViaFingerOnTop(MicroButton source) {
        fingerOnButton = fingerOnButtonBufferFrames;

		// Both flag sets are raised, so the game and the restart counter each consume this press
		// on their own.
		pressedThisFrame = true;
		pressedThisFrameForRestartCounter = true;

		lastActuallyPressedMicroButton_NoDemoMode = source;
    }

	public void recordFingerOnButton() {
		fingerOnButton = fingerOnButtonBufferFrames;
		pressedThisFrame = true;
		pressedThisFrameForRestartCounter = true;
	}

	public bool getAndResetFingerIsStayingOnButton() {
        if (FingerWasOnButtonNoLongerThan3FramesAgo()) {
            fingerOnButton--;
            return true;
        } else {
            return false;
        }
    }

    private bool FingerWasOnButtonNoLongerThan3FramesAgo() {
		return fingerOnButton>0;
	}


	private bool pressedThisFrame;
    private bool pressedLastFrame;

	private bool pressedThisFrameForRestartCounter;
    private bool pressedLastFrameForRestartCounter;

    //This version of wasPressed changes states!!!!
    public bool getAndResetWasPressed() {
		// Edge detection: a press counts only when the previous call saw no press. Held fingers
		// set pressedThisFrame every frame but do not repeat.
		if (DemoMode.InputSimulationEnabled()) {
			if (pressedThisFrame && !pressedLastFrame) {
                timeOfLastHumanInput = Time.realtimeSinceStartup;
                pressedLastFrame = pressedThisFrame;
				pressedThisFrame = false;
				return true;
			} else if (Time.realtimeSinceStartup - minimumTimeBetweenHumanToSimulatedInput > timeOfLastHumanInput) {
				if (DemoMode.ShouldSimulateInput()) {
					if (lastActuallyPressedMicroButton_NoDemoMode != null) {    
						// Replays the highlight on the last cell a real finger touched, so a
						// simulated press looks like a touch.
						lastActuallyPressedMicroButton_NoDemoMode.pressedDownStartHighlighting();
					}
					pressedLastFrame = pressedThisFrame;
					pressedThisFrame = false;
					return true;
				} else {
					pressedLastFrame = pressedThisFrame;
					pressedThisFrame = false;
					return false;
				}
			} else {
				pressedLastFrame = pressedThisFrame;
				pressedThisFrame = false;
				return false;
			}
		} else {
			if (pressedThisFrame && !pressedLastFrame) {
                timeOfLastHumanInput = Time.realtimeSinceStartup;
                pressedLastFrame = pressedThisFrame;
				pressedThisFrame = false;
				return true;
			} else {
				pressedLastFrame = pressedThisFrame;
				pressedThisFrame = false;
				return false;
			}
		}
	}
	private MicroButton lastActuallyPressedMicroButton_NoDemoMode;


    /// <summary>
    /// Stays true for one more frame after getAndResetWasPressed has consumed the press, because
    /// pressedLastFrame still holds it.
    /// </summary>
    public bool WasPressedThisOrLastFrame() {
		return pressedThisFrame || pressedLastFrame;
	}

	public void restoreOriginalColor() {
		MicroButtonManager.Instance.stopHighlightingFor(this);
		setColorOnly(originalColor);
	}

	//for the player select screen, but otherwise skip this.
	public void restoreOriginalMeshAndColor() {
		ColorContainer colorToUse = originalColor;
		// A zone claimed by a player keeps that player's colour. Only unclaimed zones go back to
		// the original colour.
		if (usedByPlayer == true) {
			colorToUse = color;
		}

		setPointsForMeshAndColor(originalMesh, colorToUse);

		bigBackground.transform.localScale = bigBackground.transform.localScale;
    }

    internal void setInUse(bool inUse) {
        usedByPlayer = inUse;
    }

	public bool isInUseByPlayer() {
		return usedByPlayer;
	}

	public void disableGraphics() {
		bigBackground.gameObject.SetActive(false);
	}

	public void enableGraphics() {
		bigBackground.gameObject.SetActive(true);
	}

	internal void setID(int i) {
		ID = i;
	}

	public int getID() {
		return ID;
	}

	private int ID;

	public bool seriouslyDudeIsSomeonePushingYouRightNow() {
		return getAndResetFingerIsStayingOnButton();
	}






    //lets you keep pads in there if they've been connected at least once and then disconnected (usually due to going to sleep). 
	//if they haven't been connected at all they're removed, thats taken care of elsewhere because it depends on which platform we're on
    public bool PadHasBeenDisconnectedLongEnoughToRemove() {
		// While the zone counts as connected, the timestamp stays fresh. Removal needs more than 8
		// s of unscaled time without that.
		if (IsCurrentlyConnectedForPlayerSelectPurposes()) {
			timeOfPadLastSeenConnectedInPlayerSelectScreen = Time.unscaledTime;
			return false;
		}
		if (Time.unscaledTime - timeOfPadLastSeenConnectedInPlayerSelectScreen > timeToWaitUntilRemovalInPlayerSelectScreen) {
			return true;
		}
		return false;
	}

	//useful to make sure a player has some time to put down their controller in player select without it already being removed the next frame
	internal void ResetLastSeenConnectedTimer(float addThisToCurrentTime) {
		// A positive argument moves the timestamp into the future, delaying removal by that much
		// beyond the 8 s.
		timeOfPadLastSeenConnectedInPlayerSelectScreen = Time.unscaledTime+ addThisToCurrentTime;
	}

	private float timeOfPadLastSeenConnectedInPlayerSelectScreen;
	private const float timeToWaitUntilRemovalInPlayerSelectScreen = 8;

	public float TimeOfPadLastSeenConnectedInPlayerSelectScreen() {
		return timeOfPadLastSeenConnectedInPlayerSelectScreen;
	}

	public bool IsCurrentlyConnectedForPlayerSelectPurposes() {
		// In docked mode the touch screen counts as disconnected, so the removal timer starts
		// running.
		if (NXhelper.GetInstance().IsInNXdockedMode()) {
			return false;
		} else {
			return true;//in reality the touch screen is always "connected" since you can't really disconnect it!
		}
	}

	public bool CanBeUsedAtTheSameTimeOrIsTheSame(SingleButtonInput otherInput) {
		return true;
	}
}
