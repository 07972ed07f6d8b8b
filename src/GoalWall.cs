/*
 * Each wall belongs to one team: it precomputes a mesh color array for every step of its fade-out
 * and fade-in, then plays them frame by frame. initializeEverything picks the normal or the
 * colorblind outline graphics, colors them for the team and builds these arrays through
 * initializeFadingColors; this must run before resetAndAppear, disappear or FixedUpdateCustom,
 * which use the cached mesh, collider, manager and lists. resetAndAppear starts the appearing
 * state, and a hostile ink droplet starts the disappearing state. The manager is told through
 * WallDisappearing when a wall starts to vanish and through wallGone when it has finished.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// A small state machine that advances only when FixedUpdateCustom is called from outside, one step
/// per call.
/// </summary>
public class GoalWall : MonoBehaviour {

	public RageSpline graphicsInUse;
	public RageSpline normalGraphics;
	public RageSpline graphicsWithOutline;
	private SphereCollider sphereCollider;
	/// <summary>
	/// Fade-out lasts 90 FixedUpdateCustom steps and fade-in 25; these counts also size the color
	/// progressions and bound the indices into them.
	/// </summary>
	private static int maximumStepsToDisappear = 90;
	private static int maximumStepsToAppear = 25;
	private bool useOutlineVersionForColorblindMode;
	private GoalWallManager manager;
	private TeamInGame team;
	/// <summary>
	/// The collider sits on this layer while the wall is up and moves to noCollisionAtAllLayer once
	/// it starts disappearing.
	/// </summary>
	private const int wallLayer = 26;
	private const int noCollisionAtAllLayer = 23;

	/// <summary>
	/// Starts as disabled, so OnCollisionEnter and OnTriggerEnter ignore hits until resetAndAppear
	/// is called.
	/// </summary>
	private GoalWallState currentState=GoalWallState.disabled;
	private int currentStepsToAppear;
	private int currentStepsToDisappear;
	/// <summary>
	/// Target scale for the end of the fade-out; zoomChangeDisappear spreads the growth from 1 to
	/// this value over the disappear steps.
	/// </summary>
	public float maxFadingZoom;
	/// <summary>
	/// Each entry is a full snapshot of the mesh vertex colors for one step, so stepping only has
	/// to assign an array.
	/// </summary>
	private List<Color32[]> currentFadeOutColors;
	private List<Color32[]> currentFadeInColors;
	private Mesh mesh;
	private Vector3 zoomChangeDisappear;
	/// <summary>
	/// Alpha values: the fade-out progressions use standardTransparency, or 150 in colorblind mode;
	/// the colorblind fade-in ends at 255.
	/// </summary>
	const byte standardTransparency = 70;
	const byte colorblindStandardWhiteTransparency = 255;
	const byte colorblindStandardBlackTransparency = 255;
	const byte colorblindStandardWhiteTransparencyFadeOut = 150;
	const byte colorblindStandardBlackTransparencyFadeOut = 150;
	const byte colorblindOutlineTransparency = 255;

	/// <summary>
	/// Z position taken from GlobalOpticalLayers, so walls draw at their own depths; resetAndAppear
	/// moves the graphics back to it.
	/// </summary>
	private float opticalDepthStandard;

	public enum GoalWallState{disappearing,appearing,disabled,normal};

	/// <summary>
	/// Counted down in seconds with Time.deltaTime before the fade-in steps start.
	/// </summary>
	private float delayToAppear;
	public bool isGoldenGoalWall;

	public GoalWallState CurrentState {
		get {
			return currentState;
		}
	}

	public TeamInGame Team {
		get {
			return team;
		}
	}

	public void initializeEverything(TeamInGame team, GoalWallManager manager, bool setupVertexDensity) {

		gameObject.SetActive(true);
		// Takes the first SphereCollider in the children, inactive ones included; with none,
		// indexing the empty array throws.
		sphereCollider = GetComponentsInChildren<SphereCollider> (true) [0];
		useOutlineVersionForColorblindMode = GlobalData.IsColorblindModeActivated();
		if (useOutlineVersionForColorblindMode) {
			normalGraphics.gameObject.SetActive(false);
			graphicsWithOutline.gameObject.SetActive(true);
			graphicsInUse=graphicsWithOutline;
		} else {
			normalGraphics.gameObject.SetActive(true);
			graphicsWithOutline.gameObject.SetActive(false);
			graphicsInUse=normalGraphics;
		}

		// Density is chosen from the wall's on-screen size: lossyScale.x 2 at 30 pixels per world
		// unit gives 60 pixels per unit. The chosen vertex density is then doubled.
		if (setupVertexDensity) {
			DensityAndAliasingChooser chooser = DensityAndAliasingChooser.GetGoalChooser ();
			float wallScale = normalGraphics.transform.lossyScale.x;
			float pixelPerWorldUnit = GlobalData.getPixelPerWorldUnit ();
			float wallPixelPerWorldUnit = wallScale * pixelPerWorldUnit;
			DensityAndAliasingData data = chooser.getBestDensityAndAliasingDataFor (wallPixelPerWorldUnit);
			if (useOutlineVersionForColorblindMode) {
				graphicsWithOutline.VertexDensity = data.VertexDensity * 2;
				graphicsWithOutline.SetAntialiasingWidth (data.AliasingWidth);
			} else {
				normalGraphics.VertexDensity = data.VertexDensity * 2;
				normalGraphics.SetAntialiasingWidth (data.AliasingWidth);
			}
		}

		this.team = team;
		this.manager=manager;
		Color32 fillColor = team.TeamColor.Color;
		if (useOutlineVersionForColorblindMode) {
			Color32 outlineColor=GlobalColors.GetColorblindTeamAlternativeColor(team.TeamColor).Color;
			graphicsWithOutline.SetFillColor1 (new Color32 (fillColor.r, fillColor.g, fillColor.b,colorblindStandardWhiteTransparencyFadeOut));
			graphicsWithOutline.SetOutlineColor1 (new Color32 (outlineColor.r, outlineColor.g, outlineColor.b,colorblindStandardBlackTransparencyFadeOut));
		} else {
			normalGraphics.SetFillColor1 (new Color32 (fillColor.r, fillColor.g, fillColor.b,50));
		}
		// Runs the full refresh when the density changed or outline graphics are used; otherwise
		// it uses the three-false overload.
		if (setupVertexDensity || useOutlineVersionForColorblindMode) {
			graphicsInUse.RefreshMesh ();
		} else {
			graphicsInUse.RefreshMesh (false, false,false);
		}
		opticalDepthStandard=GlobalOpticalLayers.getNextGoalLayer();
		normalGraphics.transform.position=new Vector3(normalGraphics.transform.position.x,normalGraphics.transform.position.y,opticalDepthStandard);
		// Per-step growth of x and y: with maxFadingZoom 1.9 it is (1.9 - 1) / 90 = 0.01, so after
		// 89 applied steps the scale is 1.89.
		zoomChangeDisappear = new Vector3 ((maxFadingZoom - 1f) / maximumStepsToDisappear, (maxFadingZoom -1f)/ maximumStepsToDisappear, 0);
		// Must follow the color and mesh setup above, because the fade arrays are read back from
		// the mesh.
		initializeFadingColors (team);
	}


	/// <summary>
	/// Builds both color lists. For each progression color it sets the fill and refreshes, then
	/// reads mesh.colors32. Each read returns a separate array, so the stored steps do not share
	/// storage.
	/// </summary>
	public void initializeFadingColors (TeamInGame team){
		currentFadeOutColors = new List<Color32[]> ();
		// Cached here; the step methods write colors32 straight into this mesh and do not
		// regenerate the spline.
		mesh = graphicsInUse.Mfilter.mesh;
		byte resultingTransparencyFadeOut = standardTransparency;
		if (useOutlineVersionForColorblindMode) {
			if (team.TeamColor.IsWhiteTeamCompatibleColor) {
				resultingTransparencyFadeOut = colorblindStandardWhiteTransparencyFadeOut;
			} else {
				resultingTransparencyFadeOut = colorblindStandardBlackTransparencyFadeOut;
			}
		}
		if (useOutlineVersionForColorblindMode) {
			List<Color32> progression = team.TeamColor.getFadeProgression(resultingTransparencyFadeOut,maximumStepsToDisappear);
			List<Color32> outlineProgression=GlobalColors.GetColorblindTeamAlternativeColor(team.TeamColor).getFadeProgression(colorblindOutlineTransparency,maximumStepsToDisappear);
			// Fade-out frames are captured with no outline; disappear switches to the same
			// outline-free mesh before these arrays are applied, so array and vertex counts agree.
			graphicsInUse.SetOutline (RageSpline.Outline.None);
			graphicsInUse.RefreshMesh ();
			for (int i = 0; i < progression.Count; i++) {
				graphicsInUse.SetFillColor1 (progression[i]);
				graphicsInUse.RefreshMesh (false, false,false);
				currentFadeOutColors.Add (mesh.colors32);
			}
			// The outline comes back for the fade-in snapshots; resetAndAppear also sets Loop
			// again before it applies them.
			graphicsInUse.SetOutline (RageSpline.Outline.Loop);
			graphicsInUse.RefreshMesh ();
			if (useOutlineVersionForColorblindMode) {
				if (team.TeamColor.IsWhiteTeamCompatibleColor) {
					// Colorblind fade-in ends fully opaque at 255, whereas the fade-out used 150.
					resultingTransparencyFadeOut = colorblindStandardWhiteTransparency;
				} else {
					resultingTransparencyFadeOut = colorblindStandardBlackTransparency;
				}
			}
			currentFadeInColors = new List<Color32[]> ();
			List<Color32> fadeInProgression = team.TeamColor.getFadeProgression(resultingTransparencyFadeOut,maximumStepsToAppear);
			List<Color32> outlineFadeInProgression=GlobalColors.GetColorblindTeamAlternativeColor(team.TeamColor).getFadeProgression(colorblindOutlineTransparency,maximumStepsToAppear);
			// Reversed so fade-in runs opposite to fade-out; the last entry is the resting look
			// that the fade-in ends on.
			fadeInProgression.Reverse ();
			outlineFadeInProgression.Reverse ();
			for (int i = 0; i < fadeInProgression.Count; i++) {
				graphicsInUse.SetFillColor1 (fadeInProgression [i]);
				// Fill and outline progressions are indexed together; both are requested with
				// maximumStepsToAppear steps.
				graphicsInUse.SetOutlineColor1 (outlineFadeInProgression [i]);
				graphicsInUse.RefreshMesh (false, false,false);
				currentFadeInColors.Add (mesh.colors32);
			}

		} else {
			List<Color32> progression = team.TeamColor.getFadeProgression(resultingTransparencyFadeOut,maximumStepsToDisappear);
			for (int i = 0; i < progression.Count; i++) {
				graphicsInUse.SetFillColor1 (progression [i]);
				graphicsInUse.RefreshMesh (false,false,false);
				currentFadeOutColors.Add (mesh.colors32);
			}
			currentFadeInColors=new List<Color32[]>();
			List<Color32> fadeInProgression = team.TeamColor.getFadeProgression(resultingTransparencyFadeOut,maximumStepsToAppear);
			fadeInProgression.Reverse ();
			for (int i = 0; i < fadeInProgression.Count; i++) {
				// In this branch normalGraphics is the same object as graphicsInUse, so the
				// snapshots come from the cached mesh.
				normalGraphics.SetFillColor1 (fadeInProgression [i]);
				normalGraphics.RefreshMesh (false,false,false);
				currentFadeInColors.Add (mesh.colors32);
			}
		}
	}

	/// <summary>
	/// Puts the wall back to its resting position, scale 1 and the collidable layer, shows the
	/// first fade-in colors and enters appearing with a new delay.
	/// </summary>
	public void resetAndAppear(float delay){
		delayToAppear = delay;
		if (useOutlineVersionForColorblindMode) {
			graphicsInUse.SetOutline (RageSpline.Outline.Loop);
			graphicsInUse.RefreshMesh ();
		}
		sphereCollider.gameObject.layer = wallLayer;
		graphicsInUse.transform.position=new Vector3(graphicsInUse.transform.position.x,graphicsInUse.transform.position.y,opticalDepthStandard);
		// Undoes the growth left by an earlier fade-out.
		graphicsInUse.transform.localScale = Vector3.one;
		// Starts from the first fade-in colors; FixedUpdateCustom fades in after the delay.
		mesh.colors32 = currentFadeInColors [0];
		graphicsInUse.Visible=true;
		currentState=GoalWallState.appearing;
		currentStepsToAppear=0;
		gameObject.SetActive(true);
	}

	public void disappear(){
		// Repeated hits during a fade-out are ignored, so the manager hears WallDisappearing only
		// once per fade-out.
		if (!currentState.Equals(GoalWallState.disappearing)) {
			sphereCollider.gameObject.layer = noCollisionAtAllLayer;//wall goes away, collisions would disturb
			currentState = GoalWallState.disappearing;
			if (useOutlineVersionForColorblindMode) {
				graphicsInUse.SetOutline (RageSpline.Outline.None);
				graphicsInUse.RefreshMesh ();
			}
			currentStepsToDisappear = 0;
			// The vanishing wall moves to an explosion depth and leaves its standard goal depth.
			graphicsInUse.transform.position=new Vector3(graphicsInUse.transform.position.x,graphicsInUse.transform.position.y,GlobalOpticalLayers.getNextGeneralExplosionLayer());
			manager.WallDisappearing (this);
		}
	}

	/// <summary>
	/// Appearing: the delay is counted down first, then each call advances one fade-in color; at
	/// step 25 the state becomes normal. Disappearing: each call grows the wall and applies the
	/// next fade-out colors; at step 90 the object is deactivated and the manager gets wallGone.
	/// </summary>
	public void FixedUpdateCustom() {
		if (currentState.Equals(GoalWallState.appearing)) {
			// A delay of 0 still spends one call here: 0 >= 0, it goes negative, and counting
			// starts on the next call.
			if (delayToAppear >= 0) {
				delayToAppear-=Time.deltaTime;
				if (delayToAppear <= 0) {
					graphicsInUse.Visible = true;
				}
			} else {
				currentStepsToAppear++;
				// The last fade-in color shown is index 24; reaching 25 switches to normal without
				// assigning colors.
				if (currentStepsToAppear == maximumStepsToAppear) {
					currentState = GoalWallState.normal;
				} else {
					mesh.colors32 = currentFadeInColors [currentStepsToAppear];
				}
			}
		} else if (currentState.Equals (GoalWallState.disappearing)) {
				currentStepsToDisappear++;
				if (currentStepsToDisappear == maximumStepsToDisappear) {
					// Deactivated before wallGone is called, so the manager sees the wall already
					// disabled.
					gameObject.SetActive (false);
					currentState = GoalWallState.disabled;
				manager.wallGone(this);
				} else {
					graphicsInUse.transform.localScale += zoomChangeDisappear;
					mesh.colors32 = currentFadeOutColors [currentStepsToDisappear];
				}
		}
	}

	/// <summary>
	/// A droplet from the wall's own side explodes with true and is reported to the manager; any
	/// other droplet explodes with false and knocks the wall down.
	/// </summary>
	void OnCollisionEnter(Collision collision){
		if (currentState!=GoalWallState.disabled) {
			if (collision.transform.CompareTag (InkDroppletScript.IdentifierTag)) {
				InkDroppletScript inkDrop = collision.collider.gameObject.GetComponent<InkDroppletCollider> ().inkDroppletScript;
				if (inkDrop.isFriendly (this)) {
					inkDrop.explode (true);
					manager.goalWallHitByFriendlyBullet ();
				} else {
					inkDrop.explode (false);
					disappear ();
				}
			}
		}
	}

	/// <summary>
	/// Same handling as OnCollisionEnter for droplets that carry a trigger collider.
	/// </summary>
	void OnTriggerEnter(Collider collider){
		if (currentState != GoalWallState.disabled) {
			if (collider.transform.CompareTag (InkDroppletScript.IdentifierTag)) {
				InkDroppletScript inkDrop = collider.gameObject.GetComponent<InkDroppletCollider> ().inkDroppletScript;
				if (inkDrop.isFriendly (this)) {
					inkDrop.explode (true);
					manager.goalWallHitByFriendlyBullet ();
				} else {
					inkDrop.explode (false);
					disappear ();
				}
			}
		}
	}

	/// <summary>
	/// Only hides the graphics; state, layer and collider stay as they are.
	/// </summary>
	internal void setInvisible ()
	{
		graphicsInUse.Visible=false;
	}
}
