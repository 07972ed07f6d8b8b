using UnityEngine;
using ClipperLib;
using System.Collections.Generic;

//using abstract components for the individual buttons doesn't really simplif anything as its not used that consistently, so using overly long & specific class names
public class MicroButton : MonoBehaviour {


	/// <summary>
	/// A single 5x5 grid cell. It forwards finger contact to its BigTouchButton and plays a fading
	/// highlight frame by frame.
	/// </summary>
	private BigTouchButton bigButtonMaster;
	public BigTouchButton BigButtonMaster {
		get {
			return bigButtonMaster;
		}
	}


	public RageSpline background;
	public GameObject mover;

	private const int width = 5;
	private const int height = 5;
	private int gridX;
	private int gridY;
	public int GridX {
		get {
			return gridX;
		}
	}
	public int GridY {
		get {
			return gridY;
		}
	}

	private List<ClipperLib.IntPoint> polygonPlusExtraWidth;

	public void initializeFadingColors() {
		// The cache is static, so every call rebuilds it for all cells. Unity's colors32 getter
		// returns a copy, so each stored array is a snapshot of one highlight step.
		allFadingColors = new List<List<Color32[]>>();
		List<ColorContainer> colors = GlobalColors.getPlayerColorsCopy();
		for (int i=0;i<colors.Count;i++) {
			List<Color32> highlightingProgression = colors[i].getHighlightingProgressionForButton(); //have a few frame of white each to clearly see a highlight even when someone one with a slow computer
			List<Color32[]> fadingColorsPerColor = new List<Color32[]>();

			for (int j = 0; j < highlightingProgression.Count; j++) {
				//expensive if done on that many buttons, ideally we'd have it cached somewhere else though.
				background.SetFillColor1(highlightingProgression[j]);
				background.RefreshMesh();
				fadingColorsPerColor.Add(background.Mfilter.mesh.colors32);
			}
			allFadingColors.Add(fadingColorsPerColor);
		}
	}

	public void setGridPosition(int row, int column, int rowheight, int columnwidth) {
		gridX = column;
		gridY = row;
		// Row 2, column 3 with height and width 5 gives x=15, y=10, and a padded polygon from
		// (14,9) to (21,16). The 1-unit margin makes neighbouring cells overlap when spacing
		// equals the cell size.
		xPosition = column * columnwidth;
		yPosition = row * rowheight;

		//inefficient but not time critical
		Vector3 lp = mover.transform.localPosition;
		lp.x = xPosition;
		lp.y = yPosition;
		mover.transform.localPosition = lp;

		polygonPlusExtraWidth = new List<IntPoint>();
		polygonPlusExtraWidth.Add(new IntPoint(xPosition - 1, yPosition - 1));
		polygonPlusExtraWidth.Add(new IntPoint(xPosition + width + 1, yPosition - 1));
		polygonPlusExtraWidth.Add(new IntPoint(xPosition + width + 1, yPosition + height + 1));
		polygonPlusExtraWidth.Add(new IntPoint(xPosition - 1, yPosition + height + 1));
	}

	public void setColor(ColorContainer color) {
		setColor(color.Color);
	}

	public void setColor(Color32 color) {
		background.SetFillColor1(color);
		background.RefreshMesh();
	}

	public List<ClipperLib.IntPoint> getPolygonWithWidthPlusTwo() {
		return polygonPlusExtraWidth;
	}

	private int xPosition;
	private int yPosition;

	//connects this button to the big input class which abstracts away most button configuration and a lot of error checking. (also contains color)
	//this button will get its color from that slot from now on
	public void setMasterInput(BigTouchButton bigButton) {
		bigButtonMaster = bigButton;
	}

	//----- highlighting as pressed/triggererd, clickable is different (grey area around the button!!)

	private float showTimeStart;
	private bool highlightingEnabled;

	public bool HighlightingEnabled {
		get {
			return highlightingEnabled;
		}
	}

	private bool highlightingActive;
	private MicroButtonManager manager;
	private Color32 highlightingColor;
	private Color32 basicColor;

	private int highlightingPhase;							//0 ... just active, some before max (bright end), rest getting darker, last one is just "reactivated for another start and then deactivated!"
	private int maximumHighlightingPhase;
	private static List<List<Color32[]>> allFadingColors; //per color, per phase
	private List<Color32[]> currentFadingColors;

	public void stopHighlighting() {
		background.Visible = false;
		highlightingActive = false;
	}

	public int XPosition {
		get {
			return xPosition;
		}
	}

	public int YPosition {
		get {
			return yPosition;
		}
	}

	public void disableHighlighting() {
		background.Visible = false;
		highlightingEnabled = false;
	}

	public void enableHighlighting() {
		highlightingEnabled = true;
	}

	Mesh backgroundMesh;

	public void setManager(MicroButtonManager manager) {
		this.manager = manager;
	}

	public bool initializeHighlightingColor() {
		// This needs initializeFadingColors to have run. A colour ID without a cached progression
		// returns false and leaves the highlight unchanged.
		if (allFadingColors.Count > BigButtonMaster.Color.ID) {
			currentFadingColors = allFadingColors[BigButtonMaster.Color.ID];
			highlightingEnabled = true;
			return true;
		}
		return false;
	}

	public void initializeVariables() {
		backgroundMesh = background.Mfilter.mesh;
	}
	public void startHighlighting(float startTime) {
		if (highlightingEnabled) {
			// In menus the zone colour can change, so the progression is fetched again on every
			// start. If that fails, nothing is shown.
			if (manager.PreparedForMenu) {
				if (!initializeHighlightingColor()) return;
			}
			background.Visible = true;
			highlightingPhase = 0;
			// One step per updateHighlighting call runs phases 0 to Count-1. The call after the
			// last step hides the cell.
			maximumHighlightingPhase = currentFadingColors.Count - 1;
			highlightingActive = true;
		}
	}

	public void updateHighlighting(float currentTime) {
		if (highlightingActive) {
			if (highlightingPhase > maximumHighlightingPhase) {
				background.Visible = false;
				highlightingActive = false;
			} else {
				if(backgroundMesh == null) {
					Debug.Log("null");
				}
				backgroundMesh.colors32 = currentFadingColors[highlightingPhase];
				highlightingPhase++;
			}
		}
	}

	public void pressedDownStartHighlighting() {
		// Highlights play only when some zone is in use or the menu is prepared.
		if (!manager.anyBigButtonsInUse() && !manager.PreparedForMenu) {
			return;
		}
		manager.addHighlightingTast(this);
	}

	internal void stopHighlightingIfOwner(BigTouchButton bigTouchButton) {
		if (bigButtonMaster == bigTouchButton) {
			stopHighlighting();
		}
	}

	internal void SetFingerOnTopThisFrame() {
		fingerOnTopThisFrame = true;
	}

	private bool fingerOnTopLastFrame;
	private bool fingerOnTopThisFrame;

	internal void ExecuteFingerOnTopThisFrame() {
		ExecuteFingerOnTopThisFrame(true);
	}

	internal void ExecuteFingerOnTopThisFrame(bool highlightingAllowed) {
		// Only the first frame of contact counts as a new press. Sliding onto a cell of a zone
		// pressed this or last frame skips the repeat highlight.
		if (fingerOnTopThisFrame && !fingerOnTopLastFrame) {
			// A paused game blocks presses, except when the remap screen is active.
			if ((enabled == true && GlobalData.isGamePaused()==false ) || PlayerSelectScreen.buttonRemapScreenIsActive()) {

				if (highlightingAllowed && !bigButtonMaster.WasPressedThisOrLastFrame()) {
					pressedDownStartHighlighting();
				}

				bigButtonMaster.recordButtonPressViaFingerOnTop(this);
			}
		}
		//record the press irregardless of if it exactly happened in the colliding stuff as this also always gets updated when the finger is still on top. 

		//This actually happens sometimes when you're in the middle of walking square to square finger stuff isn't smooth so there won't be pure FALSE by time collider gets called again
		//so we can't just say that someone is pushing a button because his finger is still there (since the last press), we need to make sure its using a new colision event, aka been FALSE before.
		if (fingerOnTopThisFrame) {
			// Continued contact keeps the grace frames and press flags raised. The edge checks in
			// BigTouchButton stop this from becoming repeated presses.
			bigButtonMaster.recordFingerOnButton();
		}
		// This must run once per frame after SetFingerOnTopThisFrame. Clearing the flag lets a
		// missing contact next frame read as a lift.
		fingerOnTopLastFrame = fingerOnTopThisFrame;
		fingerOnTopThisFrame = false;

	}
}
