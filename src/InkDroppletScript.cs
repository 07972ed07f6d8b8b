/*
 * Runs one pooled ink droplet: who owns it, its color, whether it can kill, how it moves, and how
 * it explodes, across every game mode. The static setup call copies the current game mode into
 * static flags that all droplets read, so it has to run before droplets are reset or start
 * colliding. Color changes are animated with two sphere renderers: the second sphere grows past
 * normal size, shrinks back, and then the two swap roles. Collisions and triggers with players,
 * blasts and death-fade areas assign an owner and start a color change. FixedUpdateCustom advances
 * scheduled explosions, the explosion animation, trail-following physics and speed limits, while
 * ownership changes are reported to the game controller, the owner's follower list and the audio
 * manager.
 */
using UnityEngine;

[SelectionBase]
public class InkDroppletScript : ObjectTopLevelScript {

	/// <summary>
	/// Per-step scale change for the animated sphere, applied to x and y only so the sphere's depth
	/// scale is never touched; it can use the constants declared further down because C# constants
	/// need no declaration order.
	/// </summary>
	private static readonly Vector3 growingSpeedVector = new Vector3(growingSpeed, growingSpeed, 0f);
	private static readonly Vector3 shrinkingSpeedVector = new Vector3(shrinkingSpeed, shrinkingSpeed, 0f);

	/// <summary>
	/// Only hostile droplets reach the later checks in isFriendly that can return false.
	/// notActivated means nothing has claimed the droplet since its last reset, and exploding stops
	/// color animation and damps the rigidbody instead of limiting its speed.
	/// </summary>
	public enum InkState {hostile, neutral, notActivated, exploding};

	public GameObject inkDroppletSphere;

	/// <summary>
	/// The general collider's layer moves between the no-collision, normal and shot-sharp layers;
	/// the two team colliders are only switched on in goal and rain modes.
	/// </summary>
	public InkDroppletCollider generalCollider;
	public InkDroppletCollider team1Collider;
	public InkDroppletCollider team2Collider;
	public GameObject allColliders;

	public InkState inkState;

	/// <summary>
	/// Static, so it is captured once from the first droplet built through
	/// initializeObjectFirstTime and shared by every droplet.
	/// </summary>
	private static Vector3 standardLocalScale;

	private PlayerAvatarScript owner;
	private UniversalGameController gameController;
	private PrefabManager<InkDroppletScript> prefabManager;

	//droppler
	public enum ColorChangeState {growing, shrinking, NoChangeNeeded};

	public Transform graphicsParent;
	ColorContainer neutralColor = GlobalColors.White;

	public InkDroppletSphereScript secondColorSphere;
	public InkDroppletSphereScript currentColorSphere;

	/// <summary>
	/// Captured from the first sphere created in initializeObjectFirstTime and shared, so copies
	/// made through initializeVariablesForCopy reuse these values without measuring their own
	/// spheres.
	/// </summary>
	private static Vector3 standardColorSphereLocalScale;
	private static Vector3 standardColorSphereLocalPosition;

	/// <summary>
	/// With NoChangeNeeded only currentColorSphere is shown; while growing or shrinking,
	/// secondColorSphere carries the incoming color and is the one being scaled.
	/// </summary>
	public ColorChangeState colorChangeState = ColorChangeState.NoChangeNeeded;

	/// <summary>
	/// If the standard sphere scale were 1, growth from 0.052 to the 1.5 cap takes about 28 steps
	/// at this rate and shrinking from 1.5 back to 1 at 0.035 takes about 15, so one color change
	/// lasts roughly 43 physics steps.
	/// </summary>
	const float growingSpeed = 0.052f;
	const float shrinkingSpeed = 0.035f;
	const float overgrowFactor = 1.5f;

	//trailsmode

	public enum FollowerState {movingToTrailPosition, inTrailPosition, orphaned, shotSharp, standStill};

	public FollowerState followingState;

	public FollowerState FollowingState
	{
		get { return followingState; }
	}

	private PlayerBody shotBy;

	/// <summary>
	/// Once a droplet reaches its trail slot, its counter climbs to this value one step at a time;
	/// nextFollowerMayGrowHostile reports true only after that.
	/// </summary>
	private const int stepsUntilNextFollowerMayGrowHostile = 4;
	private int stepsSinceGrowingHostile = 0;

	/// <summary>
	/// Speed cap, in units per second, that followToPosition applies while the droplet is still
	/// moving toward its trail slot.
	/// </summary>
	const float maximumFollowingSpeedBevoreReachingFinalPosition = 495f;

	/// <summary>
	/// predecessorDisapperead adds 10 to this, each followToPosition call takes one away, and
	/// canBeShot requires it to be zero.
	/// </summary>
	private int additionalStepsAwayFromTargetDueToDisappearanceOfPredecessor = 0;

	/// <summary>
	/// A shot droplet whose x or y goes beyond plus or minus this value is deactivated in
	/// FixedUpdateCustom.
	/// </summary>
	private const float distanceFromCenterUntilDisableSelf = 10000f;

	public GameObject WallColliderForTrailsMode;

	public int AdditionalStepsAwayFromTargetDueToDisappearanceOfPredecessor
	{
		get
		{ return additionalStepsAwayFromTargetDueToDisappearanceOfPredecessor;
		}
	}

	public const string IdentifierTag = "Bullet";

	private TeamInGame teamOwner = null;


	/// <summary>
	/// Physics layer indices written onto the general collider's GameObject; they have to match the
	/// project's layer settings.
	/// </summary>
	private const int inkDroppletLayer = 11;
	private const int inkDroppletShotSharpLayer = 13;
	private const int NoCollisionsAtAllLayer = 23;
	private const int Team1Layer = 20;
	private const int Team2Layer = 22;


	/// <summary>
	/// Target speed outside trails mode. The collision callbacks raise slower droplets to it, and
	/// FixedUpdateCustom trims faster ones: at 85 the excess of 10 becomes 9.785, giving 84.785, so
	/// any excess shrinks by the same fraction each step.
	/// </summary>
	public const float maxSpeedNormal = 75f;
	private const float slowDownSpeed = 0.9785f;

	private const float constantSlowDownspeed = 4f;

	/// <summary>
	/// Makes sure the rain-mode spawn request in OnCollisionExit fires at most once per reset.
	/// </summary>
	bool leftCenterInRainMode = false;
	/// <summary>
	/// The counter goes up before it is compared, so the scale lerp runs from 1/42 to 42/42, and
	/// the droplet is deactivated on the 43rd exploding step.
	/// </summary>
	public const int timeStepsForExplosion = 42;
	private int timeStepsForExplosionPassed = 0;

	/// <summary>
	/// Reset by prepareShot and counted up by PlayerDestroyed only while a shot is in progress.
	/// </summary>
	private int numberOfPlayersDestroyedThisShot = 0;

	private bool shotInProgress = false;

	bool initialized = false;

	/// <summary>
	/// Mode flags shared by all droplets and written only by setupInkDroppletGameMode.
	/// </summary>
	private static bool canBeBlastetOutOfExistanceByAvatarBlast = false;
	private static bool friendlyToAllIfNotEvil = false;
	private static bool TrailsMode = false;
	private static bool onlyTeamColorsAndOwners = false;
	private static bool canNeverDestroyPlayers = false;

	private static bool goalMode = false;
	private static bool rainMode = false;

	private static bool tutorialMode = false;

	Rigidbody ownRigidbody;

	/// <summary>
	/// Caches the rigidbody once; both resetObject and initializeVariablesForCopy call it because
	/// either one may be the first to need ownRigidbody.
	/// </summary>
	void Initialize() {
		if (!initialized) {
			ownRigidbody = GetComponent<Rigidbody>();
			initialized=true;
		}
	}

	public int TimeStepsForExplosionPassed
	{
		get { return timeStepsForExplosionPassed; }
	}

	public bool HasBeenActivated() {
		return inkState != InkState.notActivated;
	}

	/// <summary>
	/// Each branch sets all eight static flags, so no flag carries over from a previously set mode;
	/// a game mode not listed here leaves every flag as it was.
	/// </summary>
	public static void setupInkDroppletGameMode() {
		if (GlobalData.GameMode == GameMode.ArenaPlay) {
			canBeBlastetOutOfExistanceByAvatarBlast = false;
			friendlyToAllIfNotEvil = false;
			InkDroppletScript.TrailsMode = false;
			onlyTeamColorsAndOwners = false;
			goalMode = false;
			rainMode = false;
			InkDroppletScript.canNeverDestroyPlayers = false;
			tutorialMode = false;
		} else if (GlobalData.GameMode == GameMode.ArenaTeamPlay) {
			canBeBlastetOutOfExistanceByAvatarBlast = false;
			friendlyToAllIfNotEvil = false;
			InkDroppletScript.TrailsMode = false;
			onlyTeamColorsAndOwners = true;
			goalMode = false;
			rainMode = false;
			InkDroppletScript.canNeverDestroyPlayers = false;
			tutorialMode = false;
		} else if (GlobalData.GameMode == GameMode.ArenaPractice) {
			canBeBlastetOutOfExistanceByAvatarBlast = false;
			friendlyToAllIfNotEvil = true;
			InkDroppletScript.TrailsMode = false;
			onlyTeamColorsAndOwners = false;
			goalMode = false;
			rainMode = false;
			InkDroppletScript.canNeverDestroyPlayers = false;
			tutorialMode = false;
		} else if (GlobalData.GameMode == GameMode.TrailsPlay) {
			canBeBlastetOutOfExistanceByAvatarBlast = false;
			friendlyToAllIfNotEvil = false;
			InkDroppletScript.TrailsMode = true;
			onlyTeamColorsAndOwners = false;
			goalMode = false;
			rainMode = false;
			InkDroppletScript.canNeverDestroyPlayers = false;
			tutorialMode = false;
		} else if (GlobalData.GameMode == GameMode.TrailsTeamPlay) {
			canBeBlastetOutOfExistanceByAvatarBlast = false;
			friendlyToAllIfNotEvil = false;
			InkDroppletScript.TrailsMode = true;
			onlyTeamColorsAndOwners = true;
			goalMode = false;
			rainMode = false;
			InkDroppletScript.canNeverDestroyPlayers = false;
			tutorialMode = false;
		} else if (GlobalData.GameMode == GameMode.TrailsPractice) {
			canBeBlastetOutOfExistanceByAvatarBlast = false;
			friendlyToAllIfNotEvil = true;
			InkDroppletScript.TrailsMode = true;
			onlyTeamColorsAndOwners = false;
			goalMode = false;
			rainMode = false;
			InkDroppletScript.canNeverDestroyPlayers = false;
			tutorialMode = false;
		} else if (GlobalData.GameMode == GameMode.RainPlay) {
			canBeBlastetOutOfExistanceByAvatarBlast = false;
			friendlyToAllIfNotEvil = false;
			InkDroppletScript.TrailsMode = false;
			onlyTeamColorsAndOwners = true;
			goalMode = false;
			rainMode = true;
			InkDroppletScript.canNeverDestroyPlayers = true;
			tutorialMode = false;
		} else if (GlobalData.GameMode == GameMode.RainPractice) {
			canBeBlastetOutOfExistanceByAvatarBlast = false;
			friendlyToAllIfNotEvil = false;
			InkDroppletScript.TrailsMode = false;
			onlyTeamColorsAndOwners = true;
			goalMode = false;
			rainMode = true;
			InkDroppletScript.canNeverDestroyPlayers = true;
			tutorialMode = false;
		} else if (GlobalData.GameMode == GameMode.GoalPlay) {
			canBeBlastetOutOfExistanceByAvatarBlast = false;
			friendlyToAllIfNotEvil = false;
			InkDroppletScript.TrailsMode = false;
			onlyTeamColorsAndOwners = true;
			goalMode = true;
			rainMode = false;
			InkDroppletScript.canNeverDestroyPlayers = true;
			tutorialMode = false;
		} else if (GlobalData.GameMode == GameMode.GoalPractice) {
			canBeBlastetOutOfExistanceByAvatarBlast = false;
			friendlyToAllIfNotEvil = false;
			InkDroppletScript.TrailsMode = false;
			onlyTeamColorsAndOwners = true;
			goalMode = true;
			rainMode = false;
			InkDroppletScript.canNeverDestroyPlayers = true;
			tutorialMode = false;
		} else if (GlobalData.GameMode == GameMode.Tutorial) {
			canBeBlastetOutOfExistanceByAvatarBlast = false;
			friendlyToAllIfNotEvil = false;
			InkDroppletScript.TrailsMode = false;
			onlyTeamColorsAndOwners = false;
			goalMode = false;
			rainMode = false;
			InkDroppletScript.canNeverDestroyPlayers = false;
			tutorialMode = true;
		}
	}


	/// <summary>
	/// Returns a pooled droplet to its unclaimed, uncolored state: no owner, zero velocity,
	/// collisions off, neutral white, and colliders and trigger settings chosen for the current
	/// mode. In tutorial mode the body is made kinematic so physics does not move it.
	/// </summary>
	public override void resetObject () {
		Initialize();
		inkState = InkDroppletScript.InkState.notActivated;
		followingState = FollowerState.standStill;
		colorChangeState = ColorChangeState.NoChangeNeeded;
		changedColorAtLeastOnce = false;
		explosionSheduledInXPhysicsUpdates = -1;
		if (tutorialMode) {
			ownRigidbody.isKinematic = true;	
		} else {
			ownRigidbody.isKinematic = false;
		}


		numberOfPlayersDestroyedThisShot = 0;
		shotInProgress = false;
		// Collisions stay off until the first color animation reaches its peak in growNextColor,
		// which then moves the collider to inkDroppletLayer.
		generalCollider.ownGameObject.layer = NoCollisionsAtAllLayer;
		allColliders.SetActive(true);
		owner = null;
		teamOwner = null;
		ownRigidbody.velocity = Vector3.zero;
		// setColor shows white instantly, and the changeColorSlowly call below then runs a full
		// grow-and-shrink cycle to white; that cycle is what later turns collisions on at its
		// peak.
		setColor(neutralColor);
		transform.localScale = standardLocalScale;
		additionalStepsAwayFromTargetDueToDisappearanceOfPredecessor = 0;
		leftCenterInRainMode = false;
		timeStepsForExplosionPassed = 0;
		transform.localScale = normalScale;
		// The current sphere is shrunk to one growth step. Because colorChangeState was just set
		// to NoChangeNeeded, changeColorSlowly below does not swap the spheres, so the second
		// sphere grows the white color over this tiny one.
		currentColorSphere.getOwnTransform().localScale = new Vector3(growingSpeed, growingSpeed, currentColorSphere.getOwnTransform().localScale.z);
		changeColorSlowly(neutralColor);
		// In trails mode the general collider is a trigger, so players pass through and pick the
		// droplet up in OnTriggerEnter; the separate wall collider keeps it inside the arena.
		if (TrailsMode) {
			generalCollider.ownCollider.isTrigger = true;
			WallColliderForTrailsMode.SetActive(true);
		} else {
			generalCollider.ownCollider.isTrigger = false;
			WallColliderForTrailsMode.SetActive(false);
		}

		// The team colliders are triggers in goal mode and solid in rain mode; in every other mode
		// they are disabled.
		if (goalMode || rainMode) {
			team1Collider.ownGameObject.SetActive(true);
			team2Collider.ownGameObject.SetActive(true); 
		} else {
			team1Collider.ownGameObject.SetActive(false);
			team2Collider.ownGameObject.SetActive(false); 
		}

		if (goalMode) {
			team1Collider.ownCollider.isTrigger = true;
			team2Collider.ownCollider.isTrigger = true; 
		} else if (rainMode) {
			team1Collider.ownCollider.isTrigger = false;
			team2Collider.ownCollider.isTrigger = false; 
		}


		// Gives the graphics a fresh depth from the inactive-droplet layer pool, so drawing order
		// follows activation state.
		RestoreOpticalDepthToNormal();

		currentColorSphere.reset();
		secondColorSphere.reset();
	}

	public Rigidbody GetOwnRigidbody() {
		return ownRigidbody;
	}


	private void RestoreOpticalDepthToNormal() {
		float z = GlobalOpticalLayers.getNextDroppletInactivatedLayer();
		graphicsParent.position = new Vector3(transform.position.x, transform.position.y, z);
	}

	/// <summary>
	/// Switches color instantly, with no animation, and hides the second sphere; it leaves
	/// colorChangeState and inkState untouched.
	/// </summary>
	public void setColor(ColorContainer newColor) {
		currentColorSphere.changeColorAndDisableFlash(newColor);

		currentColorSphere.transform.localPosition = standardColorSphereLocalPosition;
		currentColorSphere.transform.localScale = standardColorSphereLocalScale;
		secondColorSphere.setVisible(false);
		currentColorSphere.setVisible(true);
	}

	/// <summary>
	/// In the tutorial only black makes the droplet hostile. Both spheres receive the color, so it
	/// shows whichever sphere is visible.
	/// </summary>
	public void setColorPermanentlyForTutorial(ColorContainer newColor) {
		if (newColor.Equals(GlobalColors.Black)) {
			inkState = InkDroppletScript.InkState.hostile;
		}
		currentColorSphere.changeColorAndDisableFlash(newColor);
		secondColorSphere.changeColorAndDisableFlash(newColor);
	}

	/// <summary>
	/// Starts the grow-then-shrink color animation. If an animation is already running, the spheres
	/// swap first, so the half-grown sphere becomes current at once and the old current sphere is
	/// reused for the new color.
	/// </summary>
	private void changeColorSlowly(ColorContainer newColor) {

		if (newColor == null) {
			Debug.Log("color is null");
		}
		AudioManager.Instance.DroppletStartsColorChange(this, newColor);

		if (colorChangeState != ColorChangeState.NoChangeNeeded) {
			//schnelles umschalten ohne fade
			InkDroppletSphereScript temp = secondColorSphere;
			secondColorSphere = currentColorSphere;
			currentColorSphere = temp;
			if (changedColorAtLeastOnce) {
				currentColorSphere.getOwnTransform().localScale = standardColorSphereLocalScale;
			}
		
		}

		// Any non-white color makes the droplet hostile, but only when it was already neutral or
		// hostile; in trails mode it must also be in its trail position. Unclaimed droplets stay
		// notActivated.
		if (!newColor.Equals(GlobalColors.White)) {
			if (TrailsMode) {
				if (followingState==FollowerState.inTrailPosition) {
					inkState = InkState.hostile;
				}
			} else if (inkState == InkState.neutral || inkState == InkState.hostile) {
				inkState = InkState.hostile;
			}
		} 

		colorChangeState = ColorChangeState.growing;
		InkDroppletSphereScript next = secondColorSphere;
		if (next == null) {
			Debug.Log("next sphere is null");
		}
		next.changeColorAndDisableFlash(newColor);
		// The incoming sphere starts at one growth step in x and y and keeps its own z scale.
		next.getOwnTransform().localScale = new Vector3(growingSpeed, growingSpeed, next.getOwnTransform().localScale.z);
		next.setVisible(true);
		// The incoming sphere sits one unit lower in local z than the current one, so the two
		// never share a depth.
		Vector3 positionForSecond = new Vector3(standardColorSphereLocalPosition.x, standardColorSphereLocalPosition.y, standardColorSphereLocalPosition.z-1);
		Vector3 positionForCurrent = standardColorSphereLocalPosition;
		currentColorSphere.getOwnTransform().localPosition = positionForCurrent;
		secondColorSphere.getOwnTransform().localPosition = positionForSecond;
		changedColorAtLeastOnce = true;
	}

	/// <summary>
	/// Only after the first color change does a mid-animation swap reset the recycled sphere to
	/// standard scale.
	/// </summary>
	bool changedColorAtLeastOnce = false;

	public ColorContainer GetCurrentColor() {
		return currentColorSphere.color;
	}

	/// <summary>
	/// Runs every physics step unless the droplet is exploding. Growing stops once x passes 1.5
	/// times the standard scale; the scale is clamped there, shrinking begins, collisions are
	/// enabled and hostility is checked again. Shrinking ends at the standard scale with a sphere
	/// swap.
	/// </summary>
	private void growNextColor() {
		if (colorChangeState == ColorChangeState.growing) {
			secondColorSphere.getOwnTransform().localScale+=growingSpeedVector;
			if (secondColorSphere.getOwnTransform().localScale.x > standardColorSphereLocalScale.x*overgrowFactor) {
				secondColorSphere.getOwnTransform().localScale = new Vector3(standardColorSphereLocalScale.x*overgrowFactor,standardColorSphereLocalScale.y*overgrowFactor,standardColorSphereLocalScale.z);
				colorChangeState = ColorChangeState.shrinking;
				if (generalCollider.ownGameObject.layer != inkDroppletLayer) {
					generalCollider.ownGameObject.layer = inkDroppletLayer;
				}

				if (TrailsMode) {
					if (followingState==FollowerState.inTrailPosition) {
						inkState = InkState.hostile;
					}
				} else if (inkState == InkState.neutral || inkState == InkState.hostile) {
					inkState = InkState.hostile;
				}
			}

		} else if (colorChangeState == ColorChangeState.shrinking) {
			secondColorSphere.getOwnTransform().localScale-=shrinkingSpeedVector;
			if (secondColorSphere.getOwnTransform().localScale.x <= standardColorSphereLocalScale.x) {
				switchToNewColorSphere();
			}
		}
	}

	/// <summary>
	/// Finishes a color change: the grown sphere is set back to standard scale and position and
	/// becomes the current sphere, and the previous current sphere is hidden as the next spare.
	/// </summary>
	private void switchToNewColorSphere() {
		secondColorSphere.getOwnTransform().localScale = standardColorSphereLocalScale;
		secondColorSphere.getOwnTransform().localPosition = standardColorSphereLocalPosition;
		InkDroppletSphereScript temp = secondColorSphere;
		secondColorSphere = currentColorSphere;
		currentColorSphere = temp;
		secondColorSphere.setVisible(false);
		colorChangeState = ColorChangeState.NoChangeNeeded;
		AudioManager.Instance.DroppletIsDoneWithColorChange(this, currentColorSphere.color);
	}
	/// <summary>
	/// -1 means no explosion is pending. A value of N counts down once per physics step and
	/// triggers the explosion on the step that finds 0, so a value of 2 explodes on the third
	/// FixedUpdateCustom.
	/// </summary>
	private int explosionSheduledInXPhysicsUpdates = -1;

	/// <summary>
	/// The order in each step is: pending explosion, then the explosion animation or sphere update,
	/// then trails-mode following logic, and last color growth and speed limiting.
	/// </summary>
	public override void FixedUpdateCustom() {
		

		if (explosionSheduledInXPhysicsUpdates >= 0) {
			if (explosionSheduledInXPhysicsUpdates == 0) {
				this.explode(false);
				explosionSheduledInXPhysicsUpdates = -1;
			} else {
				explosionSheduledInXPhysicsUpdates--;
			}

		}

		if (inkState == InkState.exploding) {
			timeStepsForExplosionPassed++;
			if (timeStepsForExplosionPassed > timeStepsForExplosion) {
				deactivateObject();
			} else {
				currentColorSphere.advanceExplosion();
				transform.localScale = Vector3.Lerp(normalScale, maximumExplosionScale, timeStepsForExplosionPassed / (float)timeStepsForExplosion);
			}
			
		} else {
			// Only the sphere currently carrying the visible color gets its per-step update.
			if (colorChangeState != ColorChangeState.NoChangeNeeded) {
				secondColorSphere.FixedUpdateCustom();
			} else {
				currentColorSphere.FixedUpdateCustom();
			}
		}


		if (TrailsMode) {
			if (followingState == FollowerState.orphaned) {
				// An orphaned droplet loses 1.5 percent of its speed each step.
				ownRigidbody.velocity = ownRigidbody.velocity * 0.985f;
			} else if (followingState == FollowerState.shotSharp) {
				// Above 450 the speed decays by 1.5 percent per step, for example 500 to 492.5; at
				// or below 450 it is set to exactly 450, so a shot droplet never ends up slower
				// than that.
				if (ownRigidbody.velocity.magnitude > maxShootingSpeed) {
					ownRigidbody.velocity = ownRigidbody.velocity * 0.985f;
				} else {
					ownRigidbody.velocity = ownRigidbody.velocity.normalized * maxShootingSpeed;
				}

				if (transform.position.x > distanceFromCenterUntilDisableSelf || transform.position.x < -distanceFromCenterUntilDisableSelf || transform.position.y > distanceFromCenterUntilDisableSelf || transform.position.y < -distanceFromCenterUntilDisableSelf) {
					deactivateObject();
				}
				// If the shooter has died and has a killer, the droplet joins the killer's trail,
				// unless the killer is dead or evil, in which case it becomes an orphan.
				if (followingState == FollowerState.shotSharp && shotBy!=null && shotBy.owner.IsDead && shotBy.owner.Killer!=null) {
					PlayerAvatarScript newAvatar = shotBy.owner.Killer;
					if (!newAvatar.IsDead && !newAvatar.isEvil) {
						this.followNewAvatar(newAvatar, true, false, false, true, false, null);
						newAvatar.playerBody.addFollower(this, false);
					} else {
						becomeOrphan(newAvatar.isEvil);
					}

				}
			} else if (followingState == FollowerState.inTrailPosition) {
				if (stepsSinceGrowingHostile < stepsUntilNextFollowerMayGrowHostile) {
					stepsSinceGrowingHostile++;
				} 
			}

			// In these two trails modes, droplets whose owner is dead become orphans and keep
			// their color.
			if (GlobalData.GameMode == GameMode.TrailsPractice || GlobalData.GameMode == GameMode.TrailsTeamPlay) {
				if (followingState != FollowerState.orphaned && owner!=null && owner.IsDead) {
					becomeOrphan(true);
				}
			}
		}

		if (inkState != InkState.exploding) {
			growNextColor();
			if (!TrailsMode) {
				float currentSpeed = ownRigidbody.velocity.magnitude;
				float tooFastWithDrag = currentSpeed - maxSpeedNormal;
				if (tooFastWithDrag > 0.01f) {
					currentSpeed = maxSpeedNormal + tooFastWithDrag * slowDownSpeed;
					ownRigidbody.velocity = ownRigidbody.velocity.normalized * currentSpeed;
				}
			}
		} else {
			// An exploding droplet loses 4 percent of its velocity each step and is never
			// speed-limited.
			ownRigidbody.velocity *= 0.96f;
		}

	}

	public override void UpdateCustom() {
	}

	/// <summary>
	/// Keeps the speed floor outside trails mode, makes shot droplets orphans when they hit a wall,
	/// and lets touching players claim the droplet. The claiming rule depends on the mode: a color
	/// match in the tutorial, team rules in team modes, and otherwise only unclaimed droplets.
	/// </summary>
	public void OnCollisionEnter(Collision collision) {

		Transform hitTransform = collision.transform;
		if (!TrailsMode) {
			if (ownRigidbody.velocity.magnitude < maxSpeedNormal-0.01f) {
				ownRigidbody.velocity = ownRigidbody.velocity.normalized * maxSpeedNormal;
				
			}



		} else if (followingState == FollowerState.shotSharp && hitTransform.CompareTag("Wall")) {
			becomeOrphan(false);
		}


		if (hitTransform.CompareTag("Wall")) {
			AudioManager.Instance.DroppletHitWall(this);
		}



		if (hitTransform.CompareTag(PlayerBody.IdentifierTag)) {
			PlayerBody playerBody = collision.gameObject.GetComponent<PlayerBody>();
			PlayerAvatarScript playerAvatar = playerBody.getOwner();
			if (tutorialMode) {
			
				// In the tutorial, a player of the same color schedules the explosion, and contact
				// with any player postpones one that is already scheduled.
				if (playerAvatar.PlayerColor.Equals(GetCurrentColor())) {
					SheduleOrDelayExplosion();
				} else if (explosionIsSheduled()) {
					SheduleOrDelayExplosion();
				}
			} else if (onlyTeamColorsAndOwners) {
				// With canNeverDestroyPlayers set, which setup does only for rain and goal modes,
				// an opposing player takes the droplet over. In other team modes only the first
				// touch claims it.
				if (teamOwner == null || (canNeverDestroyPlayers && !teamOwner.sameTeam(playerAvatar.Player.Team))) {
					setOwner(playerAvatar, false, true);
					changeColorSlowly(playerAvatar.Player.Team.TeamColor);
				}


			} else if (inkState == InkState.notActivated) {
				setOwner(playerAvatar, false, true);
				changeColorSlowly(playerAvatar.PlayerColor);
			}
		}
	}

	/// <summary>
	/// Each call sets the countdown back to 2, so continued contact keeps pushing the explosion
	/// back.
	/// </summary>
	private void SheduleOrDelayExplosion() {
		explosionSheduledInXPhysicsUpdates = 2;
	}

	private bool explosionIsSheduled() {
		return explosionSheduledInXPhysicsUpdates >= 0;
	}

	void OnCollisionExit(Collision collision) {
		Transform hitTransform = collision.transform;
		
		if (!TrailsMode) {
			if (ownRigidbody.velocity.magnitude < maxSpeedNormal-0.01f) {
				ownRigidbody.velocity = ownRigidbody.velocity.normalized * maxSpeedNormal;
			}
		}


		// In rain mode, the first time the droplet leaves a player body while moving vertically,
		// the spawn handler is asked to spawn another droplet.
		if (hitTransform.CompareTag(PlayerBody.IdentifierTag) && rainMode && !leftCenterInRainMode && ownRigidbody.velocity.y!=0) {
			leftCenterInRainMode = true;
			InkDroppletSpawnHandler.Instance.spawnInkDroppletFromCenterColumn();
		}

	}

	void OnCollisionStay(Collision collision) {

		if (!TrailsMode) {
			if (ownRigidbody.velocity.magnitude < (maxSpeedNormal-0.01f)) {
				ownRigidbody.velocity = ownRigidbody.velocity.normalized * maxSpeedNormal;
			}
		}

		if (tutorialMode) {
		
			// In the tutorial, staying in contact with a player keeps postponing an explosion that
			// is already scheduled.
			if (explosionIsSheduled() && collision.rigidbody.transform.CompareTag(PlayerBody.IdentifierTag)) {
				SheduleOrDelayExplosion();
			} 
		}
	}

	/// <summary>
	/// Handles three kinds of triggers: active blasts, which recolor or redirect the droplet;
	/// player bodies, which pick droplets up in trails mode; and death-fade areas, which pass a
	/// dying owner's droplet to the killer.
	/// </summary>
	public void OnTriggerEnter(Collider other) {
		Transform otherTransform = other.transform;
		GameObject otherGameObject = other.gameObject;
		if (otherTransform.CompareTag(BlastScript.IdentifierTag)) {
			BlastScript blastScript = otherGameObject.GetComponent<BlastScript>();
			if (blastScript.blastState == BlastScript.BlastState.active) {
				// In trails mode a live blast owner who is not the current owner pulls the droplet
				// into their own trail.
				if (TrailsMode) {
					if (canBeBlastetOutOfExistanceByAvatarBlast && blastScript.Owner.isEvil==false) {
						deactivateObject();
					} else if (owner!=blastScript.Owner && !blastScript.Owner.IsDead) {
						if (owner!=null) {
							bool canSeparateAndSwitchToNewOwner = false; //only series, no tree, because not enough speed
							if (canSeparateAndSwitchToNewOwner) {
								owner.playerBody.removeFollower(this);
								becomeOrphan(false);
								Vector3 velocity = ownRigidbody.velocity;
								if (velocity.magnitude>300f) {
									Debug.Log("GO "+velocity.magnitude);
									ownRigidbody.velocity = velocity.normalized*300f;
									Debug.Log (velocity.magnitude);
								}

							} else {
								followNewAvatar(blastScript.Owner, true, true, true, true, true, blastScript);
							}

						} else {
							followNewAvatar(blastScript.Owner, false, true, true, true, true, blastScript);

						}
					}
				} else if (onlyTeamColorsAndOwners) {
					// In team modes a blast claims the droplet only when it is unclaimed or
					// belongs to another team.
					if (teamOwner == null || !blastScript.Owner.Player.Team.sameTeam(teamOwner)) {
						setOwner(blastScript.Owner, true, true, blastScript);
						changeColorSlowly(blastScript.Owner.Player.Team.TeamColor);
						AudioManager.Instance.BlastMadeDroppletChangeColor_OutsideTrailsMode(this, blastScript, blastScript.Owner.Player.Team.TeamColor);

					}

				} else if (blastScript.Owner.isEvil && !evilOwner()) {
					setOwner(blastScript.Owner, true, true, blastScript);
					changeColorSlowly(blastScript.Color);
					AudioManager.Instance.BlastMadeDroppletChangeColor_OutsideTrailsMode(this, blastScript, blastScript.Color);

				} else if (canBeBlastetOutOfExistanceByAvatarBlast && blastScript.Owner.isEvil==false) {
					deactivateObject();
				} else if (owner != blastScript.Owner) {
					if (!evilOwner() || !blastScript.Owner.isEvil) {
						setOwner(blastScript.Owner, true, true, blastScript);
						changeColorSlowly(blastScript.Owner.PlayerColor);
						AudioManager.Instance.BlastMadeDroppletChangeColor_OutsideTrailsMode(this, blastScript, blastScript.Owner.PlayerColor);
					}
				}
			} 
		} else if (otherTransform.CompareTag(PlayerBody.IdentifierTag)) {
			PlayerBody playerBody = otherGameObject.GetComponent<PlayerBody>();
			PlayerAvatarScript newOwner = playerBody.getOwner();
			// In trails mode a player collects only unclaimed or orphaned droplets owned by
			// someone else.
			if (TrailsMode && newOwner != owner) { 
				if (inkState == InkState.notActivated || followingState == FollowerState.orphaned) {
					if (followingState == FollowerState.orphaned) {
						inkState = InkState.neutral;
					}
					// Orphans already have a null owner, so hadOwnerBefore is false for them and
					// they do not reset to white here.
					followNewAvatar(newOwner, owner!=null, true, false, true, true, null);
					AudioManager.Instance.AvatarCollectedDroppletInTrailsMode(newOwner, this);
				}
			}
		} else if (otherTransform.CompareTag(DeathFadeTrigger.IdentifierTag)) {
			// Outside trails mode, a droplet owned by the dying avatar passes to its killer. In
			// practice modes this depends on the training rule; in every other mode it is always
			// allowed.
			DeathFadeTrigger deathFadeTrigger = otherGameObject.GetComponent<DeathFadeTrigger>();
			PlayerAvatarScript dyingOwner = deathFadeTrigger.owner;
			bool canSetOwner = false;
			if (UniversalGameController.endTrainingAfterFirstDeath) {
				canSetOwner = dyingOwner.Killer != null && dyingOwner.Killer.isEvil == false;
			} else {
				canSetOwner = dyingOwner.playerBody.LastPlayerToDieThisRound == false;
			}
			if (!GlobalData.GameModeIsPracticeMode()) {
				canSetOwner = true;
			}


			if (TrailsMode == false && dyingOwner == owner && dyingOwner.Killer != null && canSetOwner) {
				setOwner(dyingOwner.Killer, false, true);
				if (onlyTeamColorsAndOwners) {
					changeColorSlowly(dyingOwner.Killer.Player.Team.TeamColor);
				} else {
					changeColorSlowly(dyingOwner.Killer.PlayerColor);
				}
			}
		}
	}

	internal bool IsSheduledForExplosionOrExplodedInTutorial() {
		return explosionIsSheduled() || inkState == InkState.exploding || !this.gameObject.activeSelf;
	}

	public bool IsActive() {
		return gameObject.activeSelf;
	}



	/// <summary>
	/// Moves the droplet into newAvatar's trail. It leaves the old owner's follower list unless it
	/// was shot sharp, optionally joins the new list, restarts movement toward the trail slot, and
	/// sets the owner. A droplet that had an owner fades to white; followToPosition gives it the
	/// trail color once it arrives.
	/// </summary>
	public void followNewAvatar(PlayerAvatarScript newAvatar, bool hadOwnerBefore, bool shouldAddToNewAndRemoveFromOldAvatar, bool blastInduced, bool informGameControllerOfActivationIfNotActivated, bool addedByNormalCollectionByPlayer, BlastScript blast) {
		if (blastInduced) {
			AudioManager.Instance.BlastMadeDroppletFollowNewAvatar_InTrailsMode(this, newAvatar, blast);
		}

		if (hadOwnerBefore && shouldAddToNewAndRemoveFromOldAvatar && owner!=null && followingState!=FollowerState.shotSharp) {
			owner.playerBody.removeFollower(this);
		}




		if (shouldAddToNewAndRemoveFromOldAvatar) {
			newAvatar.playerBody.addFollower(this, addedByNormalCollectionByPlayer);
		}
		followingState = FollowerState.movingToTrailPosition;

		shotInProgress = false;
		setOwner(newAvatar, blastInduced, informGameControllerOfActivationIfNotActivated, blast);
		// Set after setOwner, so setOwner still sees notActivated and can report the first
		// activation to the game controller.
		inkState  = InkState.neutral;
		additionalStepsAwayFromTargetDueToDisappearanceOfPredecessor = 0;

		if (hadOwnerBefore) {
			changeColorSlowly(GlobalColors.White);
		}

		RestoreOpticalDepthToNormal();


	}

	private bool evilOwner() {
		return owner != null && owner.isEvil;
	}



	/// <summary>
	/// Overload without a blast; it passes null, so no blast is told that it colored this droplet.
	/// </summary>
	public void setOwner(PlayerAvatarScript newOwner, bool blastInduced, bool informGameControllerOfActivationIfNotActivated) {
		if (blastInduced) {
			Debug.Log("blast induced owner change for sphere, but no blast given");
		}
		setOwner(newOwner, blastInduced, informGameControllerOfActivationIfNotActivated, null);
	}

	/// <summary>
	/// Records the new owner's team in team modes and picks the graphics depth: the evil layer for
	/// evil owners, and the colored layer on first activation or when leaving an evil owner. It
	/// reports the first activation, or an evil-to-normal recolor, to the game controller.
	/// </summary>
	public void setOwner(PlayerAvatarScript newOwner, bool blastInduced, bool informGameControllerOfActivationIfNotActivated, BlastScript blastResponsible) {

		if (blastInduced && blastResponsible!=null) {
			blastResponsible.SphereHasBeenColoredByThisBlast();
		}

		PlayerAvatarScript formerOwner = owner;

		if (onlyTeamColorsAndOwners && newOwner != null) {
			teamOwner = newOwner.Player.Team;
		}

		if (newOwner!=null && newOwner.isEvil) {
			float z = GlobalOpticalLayers.getNextDroppletEvilLayer();
			graphicsParent.position = new Vector3(transform.position.x, transform.position.y, z);
			
		} else if (inkState == InkState.notActivated || evilOwner()) {
			float zTrail = GlobalOpticalLayers.getNextDroppletColoredLayer();
			graphicsParent.position = new Vector3(transform.position.x, transform.position.y, zTrail);
		}
		// The owner is stored only after the depth choice, because evilOwner above has to see the
		// former owner.
		owner = newOwner;

		if (inkState == InkState.notActivated) {
			inkState = InkState.neutral;
			if (informGameControllerOfActivationIfNotActivated) {
			gameController.inkDroppletActivated(this, blastInduced);
			}
			if (goalMode) {
				InkDroppletCircleLeader.Instance.removeFromCircle(this);
			}
		} else if (formerOwner!=null && formerOwner.isEvil && newOwner!=null && !newOwner.isEvil) {
			gameController.inkDroppletReColoredFromEvilToColor(this, blastInduced);
		}

	}
		
	public PlayerAvatarScript getOwner() {
		return owner;
	}

	public void setGameController(UniversalGameController controller) {
		gameController = controller;
	}

	/// <summary>
	/// Removes the droplet from its owner's trail unless it was shot sharp, returns it to the pool,
	/// hides it, and then tells the game controller.
	/// </summary>
	public override void deactivateObject() {
		if (TrailsMode && owner!=null && followingState!=FollowerState.shotSharp) {
			owner.playerBody.removeFollower(this);
		}
		prefabManager.deactivate(this);
		gameObject.SetActive(false);
		gameController.inkDroppletDeactivated(this);
	}

	public override void destroyObject() {
		Destroy(gameObject);

	}

	/// <summary>
	/// Builds the two color spheres for the first droplet and records the shared standard scale and
	/// position that every droplet later uses.
	/// </summary>
	public override void initializeObjectFirstTime()
	{
		generalCollider.InitializeLayers();
		team1Collider.InitializeLayers();
		team2Collider.InitializeLayers();

		prefabManager = GlobalPrefabManager.getInkDroppletManager();
		inkState = InkState.notActivated;

		DensityAndAliasingChooser chooser = DensityAndAliasingChooser.getInkDroppletChooser();
		// The sphere's vertex density and aliasing width are chosen to suit the current pixels per
		// world unit.
		DensityAndAliasingData data = chooser.getBestDensityAndAliasingDataFor(GlobalData.getPixelPerWorldUnit());
		GameObject firstSphere = Instantiate(inkDroppletSphere);
		InkDroppletSphereScript firstSphereScript = firstSphere.GetComponent<InkDroppletSphereScript>();
		firstSphereScript.setProperties(data.VertexDensity, data.AliasingWidth);
		firstSphereScript.transform.parent = graphicsParent;
		firstSphereScript.transform.localPosition = Vector3.zero;
		firstSphereScript.setVisible(true);
		currentColorSphere = firstSphereScript;
		firstSphereScript.initializeDroppletColors();

		// The second sphere is cloned from the first after its properties are set, so it starts
		// with the same mesh settings.
		GameObject secondSphere = Instantiate(firstSphere.gameObject);
		InkDroppletSphereScript secondSphereScript = secondSphere.GetComponent<InkDroppletSphereScript>();
		secondSphereScript.transform.parent = graphicsParent;
		secondSphereScript.transform.localPosition = Vector3.zero;
		secondSphereScript.setVisible(false);
		secondColorSphere = secondSphereScript;

		standardColorSphereLocalScale = currentColorSphere.transform.localScale;
		standardColorSphereLocalPosition = currentColorSphere.transform.localPosition;

		setColor(neutralColor);
		// 1.5 in x and y, the same value as normalScale.
		transform.localScale = new Vector3(overgrowFactor, overgrowFactor, 1);
		standardLocalScale = transform.localScale;

		currentColorSphere.initializeEachOne(this);
		secondColorSphere.initializeEachOne(this);

		currentColorSphere.initializeExplosionColors();
	}

	/// <summary>
	/// Used for pooled copies: it resets state and links the spheres to this droplet, but creates
	/// no spheres and does not refresh the shared static scale values.
	/// </summary>
	public override void initializeVariablesForCopy()
	{
		Initialize();
		prefabManager = GlobalPrefabManager.getInkDroppletManager();

		inkState = InkState.notActivated;
		setColor(neutralColor);
		transform.localScale = new Vector3(overgrowFactor, overgrowFactor, 1);


		currentColorSphere.initializeEachOne(this);
		secondColorSphere.initializeEachOne(this);
	}

	/// <summary>
	/// Returns true when this droplet must not kill the avatar. Checks run in order: demo blocking,
	/// modes where players can never be destroyed, non-hostile state, practice friendliness, own
	/// owner, own team, and an incoming color that matches the avatar's.
	/// </summary>
	public bool isFriendly(PlayerAvatarScript avatar) { 

		if (DemoMode.DyingIsBlocked()) {
			return true;
		}
		if (canNeverDestroyPlayers) {
			return true;
		} else if (inkState != InkState.hostile) {
			return true;
		} else if (friendlyToAllIfNotEvil && !evilOwner()) {
			return true;
		} else  if (avatar.Equals(owner)) {
			return true;
		}  else if (onlyTeamColorsAndOwners && teamOwner==avatar.Player.Team) {
			return true;
		} else if ((colorChangeState == ColorChangeState.growing) || colorChangeState == ColorChangeState.shrinking) {
			if (avatar.PlayerColor.sameColor(secondColorSphere.getColor())) {
				return true;
			}
		}
		// Reached only if no earlier check returned. Nothing kills during the first 0.5 of round
		// time, and in the tutorial only black droplets kill.
		if (UniversalGameController.roundTimePassed < 0.5f) {
			return true;
		} else if (tutorialMode) {
			if (GetCurrentColor()!=GlobalColors.Black) {
				return true;
			}
		}
		return false;
	}

	public bool isFriendly(RainPointWall wall) {
		if (DemoMode.DyingIsBlocked()) {
			return true;
		}
		// An unclaimed droplet, or one owned by the wall's own team, counts as friendly to the
		// wall.
		if (teamOwner==null || teamOwner.sameTeam(wall.Team)) { 
			return true;
		} else {
			return false;
		}
	}

	public bool isFriendly(GoalWall goalWall) {
		if (DemoMode.DyingIsBlocked()) {
			return true;
		}
		if (teamOwner==null || teamOwner.sameTeam(goalWall.Team)) { 
			return true;
		} else {
			return false;
		}
	}



	/// <summary>
	/// Sets the velocity to distance divided by deltaTime, so the droplet lands on the path point
	/// after one step. For example, 5 units at a deltaTime of 0.02 gives 250, which is under the
	/// 495 cap, so it moves there directly; 12 units gives 600, which is capped, so it moves 9.9
	/// units that step.
	/// </summary>
	public void followToPosition(Vector3 pathData, bool frontManHasReachedGoalPosition, PlayerAvatarScript pathOwner) {
		Vector3 distance = pathData-transform.position;
		distance.z = 0;
		if (followingState == FollowerState.inTrailPosition) {
			ownRigidbody.velocity = distance / Time.deltaTime;
		} else if ((distance.magnitude/Time.deltaTime) > maximumFollowingSpeedBevoreReachingFinalPosition) {
			ownRigidbody.velocity = distance.normalized * maximumFollowingSpeedBevoreReachingFinalPosition;
		} else {
			// The trail color is applied only once the droplet can reach its slot within the cap
			// and the droplet ahead is already in place.
			if (frontManHasReachedGoalPosition) {
				followingState = FollowerState.inTrailPosition;
				shotInProgress = false;
				stepsSinceGrowingHostile = 0;
				if (onlyTeamColorsAndOwners) {
					changeColorSlowly(pathOwner.Player.Team.TeamColor);
				} else {
					changeColorSlowly(pathOwner.PlayerColor);
				}
			}
			ownRigidbody.velocity = distance / Time.deltaTime;
		}

		if (additionalStepsAwayFromTargetDueToDisappearanceOfPredecessor > 0) {
			additionalStepsAwayFromTargetDueToDisappearanceOfPredecessor--;
		}
	}

	/// <summary>
	/// Building the Vector2 drops the z difference, so the circle-following velocity is always in
	/// the xy plane.
	/// </summary>
	public void followInCircle(Vector3 newPosition) {
		Vector3 distanceToTravel = new Vector2(newPosition.x-transform.position.x, newPosition.y-transform.position.y);
		ownRigidbody.velocity = distanceToTravel/Time.fixedDeltaTime;
	}

	public void goToPositionInCircleImmediately(Vector3 newPosition) {
		transform.position = new Vector3(newPosition.x, newPosition.y, transform.position.z);
	}

	public bool canBeShot() {
		return followingState == FollowerState.inTrailPosition && additionalStepsAwayFromTargetDueToDisappearanceOfPredecessor == 0;
	}

	const float maxShootingSpeed = 450f;

	/// <summary>
	/// Switches to the shot-sharp layer and state. The owner is kept, but followNewAvatar and
	/// deactivateObject skip removing a shot-sharp droplet from the follower list.
	/// </summary>
	public void shoot(PlayerBody shotBy) {
		this.shotBy = shotBy;
		AudioManager.Instance.DroppletIsShotInTrailsMode(this);
		followingState = FollowerState.shotSharp;
		shotInProgress = true;

		generalCollider.ownGameObject.layer = inkDroppletShotSharpLayer;
	}

	/// <summary>
	/// Flashes whichever sphere is showing the color and moves the graphics to the flashing depth
	/// layer.
	/// </summary>
	public void prepareShot() {
		shotInProgress = true;
		this.numberOfPlayersDestroyedThisShot = 0;
		AudioManager.Instance.DroppletIsPreparedForShootingInTrailsMode(this);
		if (colorChangeState != ColorChangeState.NoChangeNeeded) {
			secondColorSphere.flashContinuously();
		} else {
			currentColorSphere.flashContinuously();
		}

		graphicsParent.position = new Vector3(transform.position.x, transform.position.y, GlobalOpticalLayers.getNextDroppletFlashingLayer());
	}

	private bool ShotInProgress() {
		return shotInProgress;
	}

	public bool nextFollowerMayGrowHostile() {
		return followingState == FollowerState.inTrailPosition && stepsSinceGrowingHostile >= stepsUntilNextFollowerMayGrowHostile;
	}

	public void predecessorDisapperead() {
		// Each disappearance adds 10, so two disappearances stack to 20 pending steps.
		additionalStepsAwayFromTargetDueToDisappearanceOfPredecessor += 10;
	}

	public void setPredecessor(InkDroppletScript predecessor) {
		additionalStepsAwayFromTargetDueToDisappearanceOfPredecessor = predecessor.additionalStepsAwayFromTargetDueToDisappearanceOfPredecessor;
	}

	/// <summary>
	/// After a kill by an evil avatar in a practice mode the droplet keeps its current color;
	/// otherwise it fades to white.
	/// </summary>
	public void becomeOrphan(bool killedByEvilAvatarInPracticeMode) {
		AudioManager.Instance.DroppletLoosesMaster_AfterShotAndWallHit_InTrailsMode(this);
		owner = null;
		inkState = InkState.neutral;
		followingState = FollowerState.orphaned;
		shotInProgress = false;
		if (!killedByEvilAvatarInPracticeMode) {
			changeColorSlowly(GlobalColors.White);
		}
		RestoreOpticalDepthToNormal();

	}

	public void startMovingWithDirection(Vector3 direction) {
		ownRigidbody.velocity = direction.normalized*maxSpeedNormal;
	}

	/// <summary>
	/// Turns off all colliders and finishes any running color change at once, so the explosion uses
	/// the final color.
	/// </summary>
	internal void explode(bool makeSound) {
		if (makeSound) {
			AudioManager.Instance.DroppletExplodesAfterGoalHit(this);
		}
		inkState = InkState.exploding;
		allColliders.SetActive(false);
		timeStepsForExplosionPassed = 0;

		if (colorChangeState != ColorChangeState.NoChangeNeeded) {
			switchToNewColorSphere();
		}
		currentColorSphere.initializeExplosion();

	}

	/// <summary>
	/// normalScale matches the scale set in initialization; the explosion lerps from it up to
	/// maximumExplosionScale.
	/// </summary>
	private static Vector3 normalScale = new Vector3(1.5f, 1.5f, 1f);
	private static Vector3 maximumExplosionScale = new Vector3(3.5f, 3.5f, 3.5f);

	/// <summary>
	/// Clears both the owner and the team owner, so the team-wall checks in isFriendly treat the
	/// droplet as unclaimed again.
	/// </summary>
	internal void ReturnToWhiteAfterRainWallHit() {
		owner = null;
		teamOwner = null;
		inkState = InkState.neutral;
		changeColorSlowly(GlobalColors.White);
	}

	/// <summary>
	/// Makes Team2's first member the owner and switches to Team2's color; in team modes setOwner
	/// also records Team2 as teamOwner.
	/// </summary>
	internal void becomeEvil() {
		TeamInGame comparisonTeam = GlobalData.Team2;
		setOwner(comparisonTeam.getMembers()[0].Avatar, false, true); ///hack, da ausschliesslich im rain-mode die owner evil sein können, d.h. ich übergebe den owner nur zur sicherheit, damit später eins/null als wert geprüft werden kann
		if (comparisonTeam.getMembers()[0].Avatar == null) {
			Debug.Log("///////////////////////          evil avatar missing, BUG");
		}
		changeColorSlowly(comparisonTeam.TeamColor);
	}

	/// <summary>
	/// Counts kills only while a shot is in progress; the second kill in the same shot unlocks the
	/// piercing-shot achievement, and prepareShot resets the count.
	/// </summary>
	internal void PlayerDestroyed() {
		if (ShotInProgress()) {
			numberOfPlayersDestroyedThisShot++;
			if (numberOfPlayersDestroyedThisShot >= 2) {
				SteamStatsAndAchievements.getInstance().SetPiercingShotAchievedThisGame();
			}
		}

	}
}
