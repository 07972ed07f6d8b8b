/*
 * Drives one player avatar's rigidbody through its states: round-start following, normal flight,
 * dodging or flying, grinding around a rail circle, and fading to death. UpdateCustom reads one
 * press per frame and, based on state, grinds, dodges or shoots, ends a grind, or ends a flight.
 * FixedUpdateCustom eases speed, turns the velocity into an orbit while grinding, times out
 * dodges, grows the death fade, and writes positions into a ring buffer that the follower droplets
 * trail along. Static flags set by setupAvatarGameMode are shared by every instance. initialSetup
 * must run before resetAll, and resetAll must run before each round.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using rails;
using rails.shared;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

/// <summary>
/// Implements circleFollower so a CircleLeader can steer the avatar during round start through
/// followInCircle and goToPositionInCircleImmediately until releaseFromStartingPosition.
/// </summary>
public class PlayerBody : MonoBehaviour, circleFollower {

	/// <summary>
	/// resetAll sets followingDuringRoundStart and releaseFromStartingPosition leaves it; in that
	/// state a press only animates the press indicator.
	/// </summary>
	public enum State {
		dodging,
		standard,
		grinding,
		fadeToDeath,
		followingDuringRoundStart
	}

	/// <summary>
	/// Delays the press-indicator animation by one UpdateCustom call: a press sets wait, the next
	/// call turns it into doNext, and the call after that plays the animation and sets inactive.
	/// </summary>
	public enum threeStepOrder {
		inactive,
		wait,
		doNext
	}

	/// <summary>
	/// Used as the speed cap while dodging; after the dodge the cap drops back to
	/// MaximumNormalSpeed and the speed decays toward it.
	/// </summary>
	public const float MaximumNormalAndDodgeSpeed = 450f;
	public const float MaximumNormalSpeed = 300f;
	/// <summary>
	/// Per second, a speed below the cap grows by 4 times itself and a speed above the cap shrinks
	/// by 0.75 times itself.
	/// </summary>
	private const float speedUpFactor = 4f;
	private const float speedDownFactor = 0.75f;
	/// <summary>
	/// Bounds each velocity component of the random slow start to between -20 and 20.
	/// </summary>
	private const float minimumSpeed = 20f;

	/// <summary>
	/// Layers given to the avatar: playerLayer after release, dodgingPlayerLayer while dodging, and
	/// noCollisionAtAllLayer during round start.
	/// </summary>
	private const int playerLayer = 10;
	private const int dodgingPlayerLayer = 9;
	private const int noCollisionAtAllLayer = 23;

	private static bool canDie = true;
	public GraphicsPlayerBody GraphicalBody;
	public Transform GraphicalBodyRotator;
	public float ownSpeed = 1.0f;
	private float ownSpeedMax = MaximumNormalSpeed;
	/// <summary>
	/// int.MaxValue means long ago. It is only incremented while it is at most 1, so it never
	/// overflows, and canDodge needs a value above 1.
	/// </summary>
	private int framesSinceLastDodge = int.MaxValue;
	private float angleDirection = 1f;
	/// <summary>
	/// Set to 0 by grind and endGrind and incremented only while at most 0, so the next grind
	/// action must wait one fixed step.
	/// </summary>
	private int framesSinceLastGrindAction = int.MaxValue;
	/// <summary>
	/// Vector3.one marks that nothing has been captured yet; resetAll stores the graphic's rotation
	/// once, the first time it runs.
	/// </summary>
	private Vector3 standardRotationGraphicalBody = Vector3.one;
	/// <summary>
	/// One slot per fixed step, sized so every droplet fits 10 steps apart plus a margin; for
	/// example, 5 droplets give 5*10+10 = 60 slots. The initializer reads the count when the object
	/// is constructed.
	/// </summary>
	private int numberOfEntrysPathRecorder = GlobalPrefabManager.CurrentNumberOfDropplets*timeStepsBetweenFollowerDropplets + timeStepsBetweenFollowerDropplets;
	private float timeOfLastInputActionExcecution = -1f;
	/// <summary>
	/// Position from the previous OnCollisionStay call, used to detect an avatar that barely moves
	/// while touching another body.
	/// </summary>
	private Vector3 lastPositionInCollisionStay = Vector3.zero;
	private const float playerBodyDiameter = 40;

	public State state = State.standard;

	private bool lastPlayerToDieThisRound = false;
	public const float dodgeDuration = 0.5f;
	/// <summary>
	/// Measured with Time.time and compared against dodgeDuration in both the Update and
	/// FixedUpdate paths.
	/// </summary>
	private float dodgeStartTime;

	private const float tutorialSpawnRotationDuration = 0.5f;
	private float tutorialSpawnRotationStartTime;
	private bool tutorialRotatingIntoExistance = false;

	/// <summary>
	/// circleCenter and circleRadius are taken from the rail trigger on entry; the radius is the
	/// rail's lossyScale.x.
	/// </summary>
	private Vector3 circleCenter;
	private float grindingAngle;
	private bool inRail = false;
	private GameObject currentRail;
	private float distanceToGrindingRail;
	/// <summary>
	/// Half the orbit's circumference. Dividing speed*180 by it gives degrees per second: speed 300
	/// at distance 50 gives 300*180/157.08, or about 344 degrees per second.
	/// </summary>
	private float distanceToGrindingRailTimesPi;
	private float timeNeededToGrindAroundRailAtFullSpeed;
	private threeStepOrder shouldPressIndicatorOut = threeStepOrder.inactive;

	/// <summary>
	/// Follower modes (Trails) are the only ones that record a path and have droplets trail behind
	/// the avatar.
	/// </summary>
	private static bool canHaveFollowers;
	public List<InkDroppletScript> followers;
	/// <summary>
	/// Next slot to write. After a write, the newest position sits one slot behind it.
	/// </summary>
	public int addingIndexPathRecorder = 0;
	private Vector3[] positionsPathRecorder;
	public const int timeStepsBetweenFollowerDropplets = 10;
	/// <summary>
	/// True once writing has wrapped at least once. Until then, negative indices clamp to 0, the
	/// oldest written slot, instead of wrapping into slots not yet written.
	/// </summary>
	private bool pathRecorderFilled = false;

	/// <summary>
	/// Counts fixed steps since prepareShot. It is added to the first follower's index so that
	/// follower catches up, and the shot fires when the count reaches 10.
	/// </summary>
	private int sharpShootingDistanceDecreaser = 0;
	private bool sharpShootingInProgress = false;

	private static bool canShoot;
	private bool hasNormallyCollectedAtLeastOneDroppletThisRound = false;

	public PlayerAvatarScript owner;
	public OpticalFollowingTrailController opticalTrailController;

	/// <summary>
	/// Static and shared, so every avatar fades identically; setupAvatarGameMode fills it from the
	/// current map bounds.
	/// </summary>
	private static Vector3 deathFadeGrowthVector;
	private static float maximumDeathFadeScale;

	/// <summary>
	/// Counts fixed steps of the fade; resetting it to 0 in fadeToDeath restarts the 100-step
	/// growth.
	/// </summary>
	private int currentDeathFadeGrowthStage;
	public const int totalDeathFadeGrowthStages = 100;

	private const float maxDeathFadeShareOfLevel = 5f;

	/// <summary>
	/// Scale captured by initialSetup and restored by resetAll; it is static, so the last instance
	/// to call initialSetup sets it.
	/// </summary>
	private static Vector3 initialDeathFadeGrowthVector;
	public SphereCollider fadeToDeathTrigger;
	public SphereCollider mainCollider;
	public GameObject deathFadeGraphics;

	/// <summary>
	/// Cleared at the start of each non-fade fixed step; when it was not set,
	/// stayedInCollisionForXPhysicsFrames is zeroed.
	/// </summary>
	private bool stayedInCollisionThisPhysicsFrame = false;
	private int stayedInCollisionForXPhysicsFrames = 0;
	private const int maximumPhysicFramesToStayInACollision = 3;

	public const string IdentifierTag = "Player";
	private const string footballTag = "Football";

	public bool LastPlayerToDieThisRound {
		get { return lastPlayerToDieThisRound; }
	}

	/// <summary>
	/// modifier_canShoot is only true in Trails play modes whose dodge behavior is onlyShots or the
	/// default; the shot also needs canShoot and canHaveFollowers.
	/// </summary>
	private static bool modifier_canDodge;
	private static bool modifier_canFly;
	private static bool modifier_canShoot;

	/// <summary>
	/// Per-round usage flags, reset in resetAll and exposed through the Get methods below.
	/// </summary>
	private bool playerTriedToControlDuringThisGame = false;
	private bool playerOrbitedDuringThisGame = false;
	private bool playerDodgedDuringThisGame = false;
	private bool playerTouchedAWallDuringThisGame = false;

	private bool initialized = false;
	private Rigidbody ownRigidbody;
	/// <summary>
	/// Set by dodge and consumed by getAndResetHasDodgedThisFrame, so each dodge reports true
	/// exactly once.
	/// </summary>
	private bool hasDodgedThisFrame = false;

	/// <summary>
	/// Only set through startToFollowInCircle; releaseFromStartingPosition removes this avatar from
	/// that leader.
	/// </summary>
	private CircleLeader spawnCircleLeader;

	private float circleRadius;

	private Vector2 tutorialSideStartPosition;
	private Vector3 tutorialSideStartMovementDirection;

	/// <summary>
	/// Caches the rigidbody lazily. resetAll calls this first, so every method that uses
	/// ownRigidbody depends on resetAll having run once.
	/// </summary>
	private void Initialize() {
		if (initialized == false) {
			ownRigidbody = GetComponent<Rigidbody>();
			initialized = true;
		}
	}

	/// <summary>
	/// Fills the static rule flags for the current GlobalData.GameMode and the per-mode dodge
	/// behavior. Run it before the avatars are reset for rounds, because canHaveFollowers, canShoot
	/// and canDie are read throughout the physics and collision code.
	/// </summary>
	public static void setupAvatarGameMode() {
		// A map whose bounds reach x = 420 gives a maximum scale of 5, so each of the 100 growth
		// stages adds 0.05 to x and y.
		maximumDeathFadeScale = GlobalData.getCurrentMapBounds().max.x * maxDeathFadeShareOfLevel / 420f;
		float normalizedMaximumScale = maximumDeathFadeScale/totalDeathFadeGrowthStages;
		deathFadeGrowthVector = new Vector3(normalizedMaximumScale, normalizedMaximumScale, 0);
		bool localCanDie;
		bool localCanHaveFollowers;
		bool localCanDodge;
		bool localCanFly;
		bool localCanShoot;
		bool localCanShootonlyCanShootNotCanDie;
		if (GlobalData.GameMode == GameMode.ArenaPlay || GlobalData.GameMode == GameMode.ArenaTeamPlay) {
			localCanDie = true;
			localCanHaveFollowers = false;
			localCanFly = false;
			if (ArenaDodgeDataController.DodgeBehavior == DodgeModifiedBehavior.off) {
				localCanDodge = false;
			} else {
				localCanDodge = true;
			}
			localCanShoot = false;
			localCanShootonlyCanShootNotCanDie = false;
		} else if (GlobalData.GameMode == GameMode.Tutorial) {
			localCanDie = true;
			localCanHaveFollowers = false;
			localCanFly = false;
			localCanDodge = true;
			localCanShoot = false;
			localCanShootonlyCanShootNotCanDie = false;
		} else if (GlobalData.GameMode == GameMode.ArenaPractice) {
			localCanDie = true;
			localCanHaveFollowers = false;
			localCanFly = false;
			localCanDodge = true;
			localCanShoot = false;
			localCanShootonlyCanShootNotCanDie = false;
		} else if( GlobalData.GameMode == GameMode.TrailsPlay || GlobalData.GameMode == GameMode.TrailsTeamPlay) {
			localCanDie = true;
			localCanHaveFollowers = true;
			localCanShoot = true;
			if (TrailsDodgeDataController.DodgeBehavior == DodgeModifiedBehavior.off) {
				localCanDodge = false;
				localCanShootonlyCanShootNotCanDie = false;
			} else if (TrailsDodgeDataController.DodgeBehavior == DodgeModifiedBehavior.noShots) {
				localCanDodge = true;
				localCanShootonlyCanShootNotCanDie = false;
			} else if (TrailsDodgeDataController.DodgeBehavior == DodgeModifiedBehavior.onlyShots) {
				localCanDodge = false;
				localCanShootonlyCanShootNotCanDie = true;
			} else {
				localCanDodge = true;
				localCanShootonlyCanShootNotCanDie = true;
			}
			localCanFly = false;
		} else if( GlobalData.GameMode == GameMode.TrailsPractice) {
			localCanDie = true;
			localCanHaveFollowers = true;
			localCanFly = false;
			localCanDodge = true;
			localCanShoot = false;
			localCanShootonlyCanShootNotCanDie = false;
		} else if(GlobalData.GameMode == GameMode.GoalPlay) {
			localCanDie = false;
			localCanHaveFollowers = false;
			localCanShoot = false;
			localCanShootonlyCanShootNotCanDie = false;
			// fly keeps the avatar dodging until a press or a repeated timeout; FixedUpdateCustom
			// restarts the dodge instead of ending it.
			if (GoalDodgeDataController.DodgeBehavior == DodgeModifiedBehavior.fly) {
				localCanFly = true;
				localCanDodge = true;
			} else if (GoalDodgeDataController.DodgeBehavior == DodgeModifiedBehavior.off) {
				localCanFly = false;
				localCanDodge = false;
			} else {
				localCanFly = false;
				localCanDodge = true;
			}
		} else if(GlobalData.GameMode == GameMode.RainPlay) {
			localCanDie = false;
			localCanHaveFollowers = false;
			localCanShoot = false;
			localCanShootonlyCanShootNotCanDie = false;
			if (RainDodgeDataController.DodgeBehavior == DodgeModifiedBehavior.fly) {
				localCanFly = true;
				localCanDodge = true;
			} else if (RainDodgeDataController.DodgeBehavior == DodgeModifiedBehavior.off) {
				localCanFly = false;
				localCanDodge = false;
			} else {
				localCanFly = false;
				localCanDodge = true;
			}
		} else if(GlobalData.GameMode == GameMode.RainPractice) {
			localCanDie = false;
			localCanHaveFollowers = false;
			localCanFly = false;
			localCanDodge = true;
			localCanShoot = false;
			localCanShootonlyCanShootNotCanDie = false;
		} else {
			localCanDie = false;
			localCanHaveFollowers = false;
			localCanFly = false;
			localCanDodge = true;
			localCanShoot = false;
			localCanShootonlyCanShootNotCanDie = false;
		}
		canDie = localCanDie;
		canHaveFollowers = localCanHaveFollowers;
		canShoot = localCanShoot;
		modifier_canDodge = localCanDodge;
		modifier_canShoot = localCanShootonlyCanShootNotCanDie;
		modifier_canFly = localCanFly;
	}

	/// <summary>
	/// Resets the avatar and starts it slowly. The tutorial uses the stored side direction and
	/// plays the spin-in animation, while other modes pick a random velocity with each component
	/// between -20 and 20. The speed easing in FixedUpdateCustom then accelerates it.
	/// </summary>
	public void slowMovementStartAndReset(bool startInFixedInsteadOfRandomDirectionForTutorial) {
		resetAll();
		if (startInFixedInsteadOfRandomDirectionForTutorial) {
			ownRigidbody.velocity = tutorialSideStartMovementDirection;
			RotateIntoTutorialSpawn();
		} else {
			ownRigidbody.velocity = new Vector3((2f * Random.value - 1) * minimumSpeed, (2f * Random.value - 1) * minimumSpeed, 0f);
		}
		LookInDirectionOfVelocity();
	}

	/// <summary>
	/// Rotates the graphic about z by the signed angle of the velocity from +x minus 90, so the
	/// graphic's local up axis points along the velocity. For example, velocity (0,-5) gives an
	/// angle of 90 and a sign of -1, so the result is -180. Mathf.Sign returns 1 for 0, so a
	/// velocity along -x gives 90.
	/// </summary>
	private void LookInDirectionOfVelocity() {
		Vector2 firstDirection = new Vector2(1f, 0f);
		Vector2 secondDirection = new Vector2(0f, 1f);
		Vector2 currentDirection = ownRigidbody.velocity;
		float rotationAngle = Vector2.Angle(currentDirection, firstDirection);
		float orientationSign = Mathf.Sign(Vector2.Dot(currentDirection, secondDirection));
		float rotationResult = orientationSign * rotationAngle - 90f;
		GraphicalBody.transform.localEulerAngles = new Vector3(0, 0, rotationResult);
	}

	/// <summary>
	/// Restores the per-round state. It ends with the avatar in followingDuringRoundStart on the
	/// no-collision layer, speed 1, the speed cap at 300, an empty follower list and a fresh path
	/// buffer.
	/// </summary>
	public void resetAll() {
		Initialize();
		FinishRotatingIntoTutorialSpawnImmediately();
		timeOfLastInputActionExcecution = -1f;
		lastPlayerToDieThisRound = false;
		stayedInCollisionThisPhysicsFrame = false;
		stayedInCollisionForXPhysicsFrames = 0;
		List<Transform> listOfPathRecorderObjects = new List<Transform>();
		// Reallocated at the current size, which notifyOfMoreInkDroppletsProduced may have grown.
		positionsPathRecorder = new Vector3[numberOfEntrysPathRecorder];
		addingIndexPathRecorder = 0;
		followers = new List<InkDroppletScript>();
		pathRecorderFilled = false;
		sharpShootingDistanceDecreaser = 0;
		sharpShootingInProgress = false;

		fadeToDeathTrigger.enabled = false;
		// Relies on initialSetup having captured initialDeathFadeGrowthVector; otherwise the fade
		// objects would be scaled to zero.
		fadeToDeathTrigger.transform.localScale = initialDeathFadeGrowthVector;
		deathFadeGraphics.transform.localScale = initialDeathFadeGrowthVector;
		mainCollider.enabled = true;

		hasNormallyCollectedAtLeastOneDroppletThisRound = false;

		float newColliderAvatarLayer = GlobalOpticalLayers.getNextAvatarLayer();
		GraphicalBody.resetGraphics(newColliderAvatarLayer);

		shouldPressIndicatorOut = threeStepOrder.inactive;
		if (!owner.isEvil) {
			// Reads and clears any press left over from before the reset, so it cannot trigger an
			// action at round start.
			owner.Player.Input.GetAndResetWasPressedThisFrame();
		}
		if (standardRotationGraphicalBody.Equals(Vector3.one)) {
			standardRotationGraphicalBody = GraphicalBody.transform.localEulerAngles;
		}
		GraphicalBody.transform.localEulerAngles = Vector3.zero;
		GraphicalBodyRotator.localEulerAngles = Vector3.zero;
		ownSpeedMax = MaximumNormalSpeed;
		ownSpeed = 1f;
		state = State.followingDuringRoundStart;
		angleDirection = 1f;
		framesSinceLastDodge = int.MaxValue;
		framesSinceLastGrindAction = int.MaxValue;
		gameObject.layer = noCollisionAtAllLayer;

		// A rail that became inactive is forgotten. A rail that is still active stays as the
		// current rail across the reset.
		if (inRail == true && currentRail != null && !currentRail.gameObject.activeInHierarchy == true) {
			inRail = false;
			currentRail = null;
		}

		// The optical trail is used only outside the Trails modes, matching FixedUpdateCustom,
		// which updates it only when followers are disabled.
		if (GlobalData.GameMode != GameMode.TrailsPractice && GlobalData.GameMode != GameMode.TrailsPlay && GlobalData.GameMode != GameMode.TrailsTeamPlay) {
			opticalTrailController.gameObject.SetActive(true);
			opticalTrailController.reset(transform.localPosition);
			opticalTrailController.moveToStandardOpticalLayer();
		}
		hasDodgedThisFrame = false;

		playerTriedToControlDuringThisGame = false;
		playerOrbitedDuringThisGame = false;
		playerDodgedDuringThisGame = false;
		playerTouchedAWallDuringThisGame = false;
	}

	public PlayerAvatarScript getOwner() {
		return owner;
	}

	public bool IsGrinding() {
		return state == State.grinding;
	}

	public bool GetPlayerTriedToControlDuringThisGame() {
		return playerTriedToControlDuringThisGame;
	}

	public bool GetPlayerTouchedAWallDuringThisGame() {
		return playerTouchedAWallDuringThisGame;
	}

	public bool GetPlayerOrbitedDuringThisGame() {
		return playerOrbitedDuringThisGame;
	}

	public bool GetPlayerDodgedDuringThisGame() {
		return playerDodgedDuringThisGame;
	}

	/// <summary>
	/// Blocks input while paused. In one-switch mode it also requires the forced delay, in unscaled
	/// time, since the last press that actually caused an action.
	/// </summary>
	private bool InputHandlingWouldBeAllowed() {
		bool oneSwitchModeBufferIsReady = !OneSwitchManager.Instance.oneSwitchModeActive || Time.unscaledTime - timeOfLastInputActionExcecution >= OneSwitchManager.Instance.getForcedInputDelay();
		return !GlobalData.isGamePaused() && oneSwitchModeBufferIsReady;
	}

	/// <summary>
	/// Per-frame input and visuals step. A press is read only when input is allowed, and it is
	/// routed by state: standard inside a rail circle grinds, standard outside dodges or shoots,
	/// grinding ends the grind, and flying ends the flight.
	/// </summary>
	public void UpdateCustom() {
		// Dead avatars keep reading and clearing presses so that none is still set when the next
		// round starts.
		if (state == State.fadeToDeath || owner.IsDead) {
			if (InputHandlingWouldBeAllowed()) {
				owner.Player.Input.GetAndResetWasPressedThisFrame();
			}
		} else {
			if (!owner.isEvil) {
				bool inputUsed = false;
				if (InputHandlingWouldBeAllowed() && owner.Player.Input.GetAndResetWasPressedThisFrame()) {
					playerTriedToControlDuringThisGame = true;
					if (state != State.followingDuringRoundStart) {
						if (state == State.standard) {
							if (inCircle() == true) {
								if (canDoGrindAction()) {
									grind();
									inputUsed = true;
								}
							}
							else if (canDodge()) {
								bool didDodge = dodge();
								if (didDodge) {
									inputUsed = true;
								}
							}
						}
						else if (state == State.grinding) {
							if (canDoGrindAction()) {
								bool didUnGrind = endGrind();
								if (didUnGrind) {
									inputUsed = true;
								}
							}
						}
						else if (state == State.dodging) {
							// In fly mode a press while dodging lands the avatar; without fly the
							// press does nothing until the dodge times out.
							if (modifier_canFly) {
								bool didFlyingEnded = endDodge();
								if (didFlyingEnded) {
									inputUsed = true;
								}
							}
						}
						// Every press that does not leave the avatar dodging, including one that
						// triggered nothing, animates the press indicator.
						if (state != State.dodging) {
							shouldPressIndicatorOut = threeStepOrder.wait;
						}
					}
					else {
						shouldPressIndicatorOut = threeStepOrder.wait;
					}
				}

				// Only a press that performed an action starts the one-switch delay, so a press
				// with no effect does not block the next one.
				if (inputUsed) {
					timeOfLastInputActionExcecution = Time.unscaledTime;
				}
			}

			if (shouldPressIndicatorOut == threeStepOrder.wait) {
				shouldPressIndicatorOut = threeStepOrder.doNext;
			}
			else if (shouldPressIndicatorOut == threeStepOrder.doNext) {
				if (owner.isEvil) {

				}
				else {
					GraphicalBody.pressIndicatorOutAndLetReturn(state == State.grinding, true);
				}
				shouldPressIndicatorOut = threeStepOrder.inactive;
			}
			GraphicalBody.AdvanceIndicator();

			if (state == State.dodging) {
				// Spins the graphic a full 360 degrees about y over the 0.5 s dodge; at 0.25 s it
				// stands at 180 degrees.
				float timePassedInDodge = Time.time - dodgeStartTime;
				if (timePassedInDodge < dodgeDuration) {
					GraphicalBodyRotator.localEulerAngles = Vector3.zero;
					GraphicalBodyRotator.Rotate(0, 360f * timePassedInDodge / dodgeDuration, 0);
				}
				else {
					GraphicalBodyRotator.localEulerAngles = Vector3.zero;
				}
			}

			else if (tutorialRotatingIntoExistance) {
				// Turns the graphic from 90 degrees back to 0 over 0.5 s, reaching 45 degrees at
				// 0.25 s, and then finishes the spawn animation.
				float timePastSinceRotationStarted = Time.time - tutorialSpawnRotationStartTime;
				if (timePastSinceRotationStarted < tutorialSpawnRotationDuration) {
					GraphicalBodyRotator.localEulerAngles = Vector3.zero;
					GraphicalBodyRotator.Rotate(0, 90f-90f * timePastSinceRotationStarted / tutorialSpawnRotationDuration, 0);
				}
				else {
					FinishRotatingIntoTutorialSpawnImmediately();
				}
			}

			opticalTrailController.updateRotation();
		}
	}

	/// <summary>
	/// Physics step. While fading it only grows the fade; otherwise it eases speed, sets the
	/// velocity (an orbit when grinding), times out dodges, advances the action cooldowns, and
	/// records the path for the followers.
	/// </summary>
	public void FixedUpdateCustom() {
		
			if (state == State.fadeToDeath) {
				// Once 100 stages have grown the trigger and graphics to the maximum scale,
				// owner.Die is called on every later step that is still in fadeToDeath.
				if (currentDeathFadeGrowthStage < totalDeathFadeGrowthStages) {
					fadeToDeathTrigger.transform.localScale += deathFadeGrowthVector;
					deathFadeGraphics.transform.localScale += deathFadeGrowthVector;
					GraphicalBody.advanceFadeToDeath();
					currentDeathFadeGrowthStage++;
				}
				else {
					owner.Die();
				}
			}
			else {
				if (!stayedInCollisionThisPhysicsFrame && stayedInCollisionForXPhysicsFrames > 0) {
					stayedInCollisionForXPhysicsFrames = 0;
				}

				stayedInCollisionThisPhysicsFrame = false;

				// Exponential easing clamped to the cap. With a dt of 0.02, speed 1 rises by 8%
				// per step and reaches 300 in about 74 steps; after a dodge, 450 falls by 1.5% per
				// step and reaches 300 in about 27 steps.
				if (ownSpeed < ownSpeedMax) {
					float inrementedSpeed = ownSpeed + speedUpFactor * ownSpeed * Time.deltaTime;
					if (inrementedSpeed < ownSpeedMax) {
						ownSpeed = inrementedSpeed;
					}
					else {
						ownSpeed = ownSpeedMax;
					}
				}
				else if (ownSpeed > ownSpeedMax) {
					float deincrementedSpeed = ownSpeed - speedDownFactor * ownSpeed * Time.deltaTime;
					if (deincrementedSpeed > ownSpeedMax) {
						ownSpeed = deincrementedSpeed;
					}
					else {
						ownSpeed = ownSpeedMax;
					}
				}
				else {
					ownSpeed = ownSpeedMax;
				}

				if (state == State.grinding) {
					// Recomputed every step so that speed easing also changes the orbit rate; the
					// orbit distance stays the one fixed at grind start.
					grindingAngle = ownSpeed * 180f * angleDirection / distanceToGrindingRailTimesPi;
					Vector3 oldPosition = transform.position; //z value !!!
					// The velocity is set so that one step of dt lands on the point rotated about
					// circleCenter by grindingAngle*dt, keeping the avatar on its orbit; z is
					// carried through from the current position.
					ownRigidbody.velocity = (oldPosition.RotateAroundPoint(circleCenter, grindingAngle * Time.deltaTime) - oldPosition)
						/ Time.deltaTime;
				}
				else {
					// Keeps the direction and applies the eased speed; a zero velocity normalizes
					// to zero and stays zero.
					ownRigidbody.velocity = ownRigidbody.velocity.normalized * ownSpeed;
				}

				if (framesSinceLastGrindAction <= 0) {
					framesSinceLastGrindAction++;
				}

				if (state == State.dodging) {
					float timePassedSinceDodgeBegan = Time.time - dodgeStartTime;
					if (timePassedSinceDodgeBegan < dodgeDuration) {
						//wait before cancelling dodge
					}
					else {
						// On timeout, fly mode restarts the dodge (a new start time and speed
						// 450), so flight lasts until a press ends it; otherwise the dodge ends.
						if (modifier_canFly) {
							dodge();
						}
						else {
							endDodge();
						}
					}
				}
				else if (framesSinceLastDodge <= 1) {
					framesSinceLastDodge++;
				}

				// Grinding and round-start following re-face the velocity every step; standard
				// flight only re-faces on collision exit and at grind end.
				if (state == State.grinding || state == State.followingDuringRoundStart) {
					LookInDirectionOfVelocity();
				}

				if (canHaveFollowers) {
					// Ring buffer write; the index wraps to 0 and marks the buffer full once it
					// reaches the buffer size.
					positionsPathRecorder[addingIndexPathRecorder] = transform.position;
					addingIndexPathRecorder++;
					if (addingIndexPathRecorder >= numberOfEntrysPathRecorder) {
						addingIndexPathRecorder = 0;
						pathRecorderFilled = true;
					}


					// Each follower reads the slot 10 steps further back than its predecessor,
					// minus its own extra steps. For example, with 60 slots, a full buffer and
					// adding index 5, the first follower reads slot 55 and the second reads slot
					// 45. While shooting, the growing shift moves the first follower's target
					// toward the newest position.
					if (followers.Count > 0) {
						int indexForPositionOfLastFollower = addingIndexPathRecorder;
						if (sharpShootingInProgress) {
							indexForPositionOfLastFollower = indexForPositionOfLastFollower + sharpShootingDistanceDecreaser;
							sharpShootingDistanceDecreaser++;
						}
						indexForPositionOfLastFollower = indexForPositionOfLastFollower - timeStepsBetweenFollowerDropplets;
						if (indexForPositionOfLastFollower < 0) {
							if (pathRecorderFilled) {
								indexForPositionOfLastFollower += numberOfEntrysPathRecorder;
							}
							else {
								indexForPositionOfLastFollower = 0;
							}
						}
						// The extra steps shift only this follower's read position; the running
						// chain index is not changed, so later followers keep their 10-step
						// spacing.
						int intermediateIndex = indexForPositionOfLastFollower - followers[0].AdditionalStepsAwayFromTargetDueToDisappearanceOfPredecessor;
						if (intermediateIndex < 0) {
							if (pathRecorderFilled) {
								intermediateIndex += numberOfEntrysPathRecorder;
							}
							else {
								intermediateIndex = 0;
							}
						}
						// The first follower's hostility input comes from this avatar's collection
						// flag; each later follower asks its predecessor through
						// nextFollowerMayGrowHostile.
						followers[0].followToPosition(positionsPathRecorder[intermediateIndex], hasNormallyCollectedAtLeastOneDroppletThisRound, owner);
						for (int i = 1; i < followers.Count; i++) {
							indexForPositionOfLastFollower = indexForPositionOfLastFollower - timeStepsBetweenFollowerDropplets;
							if (indexForPositionOfLastFollower < 0) {
								if (pathRecorderFilled) {
									indexForPositionOfLastFollower += numberOfEntrysPathRecorder;
								}
								else {
									indexForPositionOfLastFollower = 0;
								}
							}
							intermediateIndex = indexForPositionOfLastFollower - followers[i].AdditionalStepsAwayFromTargetDueToDisappearanceOfPredecessor;
							if (intermediateIndex < 0) {
								if (pathRecorderFilled) {
									intermediateIndex += numberOfEntrysPathRecorder;
								}
								else {
									intermediateIndex = 0;
								}
							}
							followers[i].followToPosition(positionsPathRecorder[intermediateIndex], followers[i-1].nextFollowerMayGrowHostile(), owner);
						}
					}

					// After 10 steps the shift has cancelled the 10-step spacing, so the first
					// follower sits on the newest position; it is then shot and removed from the
					// list.
					if (sharpShootingInProgress && sharpShootingDistanceDecreaser == timeStepsBetweenFollowerDropplets) {
						if (followers.Count > 0) {
							followers[0].shoot(this);
							followers.RemoveAt(0);
						}
						sharpShootingInProgress = false;
					}
				}
				else {
					opticalTrailController.updateMovementsAndRotationStart();
				}
			}
	}

	/// <summary>
	/// framesSinceLastDodge reaches 2 two fixed steps after endDodge sets it to 0.
	/// </summary>
	private bool canDodge() {
		return framesSinceLastDodge > 1;
	}

	/// <summary>
	/// Performs up to two independent actions, a dodge if the modifier allows it and a shot if the
	/// follower rules allow it, and returns true if either happened. In onlyShots mode only the
	/// shot can happen.
	/// </summary>
	private bool dodge() {
		FinishRotatingIntoTutorialSpawnImmediately();
		bool actionConducted = false;
		if(modifier_canDodge) {
			AudioManager.Instance.AvatarStartsDodge(this);
			hasDodgedThisFrame = true;
			dodgeStartTime = Time.time;
			float newColliderAvatarLayer = GlobalOpticalLayers.getNextDodgingLayer();
			GraphicalBody.startDodge(newColliderAvatarLayer);
			opticalTrailController.moveToOpticalLayer((newColliderAvatarLayer));
			state = State.dodging;
			gameObject.layer = dodgingPlayerLayer;
			shouldPressIndicatorOut = threeStepOrder.inactive;
			ownSpeedMax = MaximumNormalAndDodgeSpeed;
			// The speed jumps straight to 450; after the dodge ends it eases back down to 300.
			ownSpeed = ownSpeedMax;
			actionConducted = true;
		}
		// A shot needs the mode to allow shooting, at least one follower whose front droplet can
		// be shot, and no shot already in progress.
		if (canShoot && modifier_canShoot && canHaveFollowers && followers.Count > 0 && followers[0].canBeShot() && !sharpShootingInProgress) {
			prepareShot();
			actionConducted = true;
		}
		if (actionConducted) {
			playerDodgedDuringThisGame = true;
		}
		return actionConducted;
	}

	/// <summary>
	/// Starts the tutorial spawn spin at 90 degrees with the trail hidden; UpdateCustom turns it
	/// back to 0.
	/// </summary>
	private void RotateIntoTutorialSpawn() {
		tutorialSpawnRotationStartTime = Time.time;
		tutorialRotatingIntoExistance = true;
		GraphicalBodyRotator.localEulerAngles = new Vector3(0, 90f, 0);
		opticalTrailController.SetTrailVisible(false);
	}

	/// <summary>
	/// Any action, collision or reset cuts the spin short and shows the trail again; it does
	/// nothing when no spin is running.
	/// </summary>
	private void FinishRotatingIntoTutorialSpawnImmediately() {
		if (tutorialRotatingIntoExistance) {
			tutorialRotatingIntoExistance = false;
			GraphicalBodyRotator.localEulerAngles = Vector3.zero;
			opticalTrailController.SetTrailVisible(true);
		}
	}
		
	public bool getAndResetHasDodgedThisFrame() {
		if (hasDodgedThisFrame) {
			hasDodgedThisFrame = false;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Starts the 10-step catch-up that FixedUpdateCustom finishes by shooting followers[0].
	/// </summary>
	private void prepareShot() {
		sharpShootingInProgress = true;
		sharpShootingDistanceDecreaser = 0;
		followers[0].prepareShot();
	}

	/// <summary>
	/// Returns the avatar to standard on the player layer with the speed cap at 300. The speed is
	/// left to decay, and framesSinceLastDodge is set to 0 to start the two-step cooldown. A dying
	/// avatar is left unchanged.
	/// </summary>
	private bool endDodge() {
		if (state != State.fadeToDeath) {
			AudioManager.Instance.AvatarEndsDodge(this);
			state = State.standard;
			gameObject.layer = playerLayer;
			ownSpeedMax = MaximumNormalSpeed;
			GraphicalBodyRotator.localEulerAngles = Vector3.zero;
			float newColliderAvatarLayer = GlobalOpticalLayers.getNextAvatarLayer();
			GraphicalBody.endDodge(newColliderAvatarLayer);
			opticalTrailController.moveToStandardOpticalLayer();
			framesSinceLastDodge = 0;
			return true;
		}
		return false;
	}

	/// <summary>
	/// True when the xy distance to the current rail center is at most the rail's scale radius.
	/// Storing the distance is a side effect; grind recomputes it anyway.
	/// </summary>
	private bool inCircle() {
		if (inRail) {
			distanceToGrindingRail = Vector2.Distance(new Vector2(ownRigidbody.position.x, ownRigidbody.position.y), new Vector2(circleCenter.x, circleCenter.y));
			if (distanceToGrindingRail > circleRadius) {
				return false;
			}
			return true;
		}
		return false;
	}

	private bool canDoGrindAction() {
		if (framesSinceLastGrindAction > 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Starts orbiting the current rail. The tangent is the radius vector turned 90 degrees
	/// counterclockwise; a velocity within 90 degrees of it orbits with angleDirection +1,
	/// otherwise with -1. The speed is set to MaximumNormalSpeed in every branch.
	/// </summary>
	private void grind() {
		FinishRotatingIntoTutorialSpawnImmediately();
		playerOrbitedDuringThisGame = true;
		framesSinceLastGrindAction = 0;
		AudioManager.Instance.AvatarStartsGrind(this);
		Vector2 direction = new Vector2(ownRigidbody.velocity.x, ownRigidbody.velocity.y);
		Vector2 tangentVector = new Vector2(ownRigidbody.position.x - circleCenter.x, ownRigidbody.position.y - circleCenter.y);
		tangentVector = new Vector2(-tangentVector.y, tangentVector.x);
		float angle = Vector2.Angle(direction, tangentVector);
		if (angle <= 90 && angle > -90) {
			angleDirection = 1;
			angle = Mathf.Abs(angle);
			float subtraction = ownSpeed * ((90f - angle) / 90f);
			if (subtraction > minimumSpeed) {
				ownSpeed = MaximumNormalSpeed;
			}
			else {
				ownSpeed = MaximumNormalSpeed;
			}
		}
		else {
			angleDirection = -1;
			if (angle < 0) {
				angle = -angle;
			}
			angle = 180.0f - angle;
			float subtraction = ownSpeed * ((90f - angle) / 90f);
			if (subtraction > minimumSpeed) {
				ownSpeed = MaximumNormalSpeed;
			}
			else {
				ownSpeed = MaximumNormalSpeed;
			}
		}
		// The velocity is zeroed here, and the next FixedUpdateCustom step replaces it with the
		// orbit velocity.
		ownRigidbody.velocity = Vector3.zero;
		// The orbit keeps the avatar's distance at the moment of the press, not the rail's radius;
		// pressing 50 units from the center orbits at 50.
		distanceToGrindingRail = Vector2.Distance(new Vector2(ownRigidbody.position.x, ownRigidbody.position.y), new Vector2(circleCenter.x, circleCenter.y));
		distanceToGrindingRailTimesPi = distanceToGrindingRail * Mathf.PI;
		grindingAngle = ownSpeed * 180f * angleDirection / distanceToGrindingRailTimesPi;
		state = State.grinding;
	}

	/// <summary>
	/// The last orbit velocity becomes the straight-line direction, so the avatar leaves along the
	/// tangent. A dying avatar cannot end a grind.
	/// </summary>
	private bool endGrind() {
		if (state != State.fadeToDeath) {
			framesSinceLastGrindAction = 0;
			AudioManager.Instance.AvatarEndsGrind(this);
			state = State.standard;
			LookInDirectionOfVelocity();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Every hit on a living avatar ends the tutorial spin and, unless it is dodging, queues the
	/// press-indicator animation.
	/// </summary>
	void OnCollisionEnter(Collision collision) {
		if (state != State.fadeToDeath) {
			FinishRotatingIntoTutorialSpawnImmediately();
			if (state != State.dodging) {
				shouldPressIndicatorOut = threeStepOrder.wait;
			}

			Transform theOtherCollider = collision.transform;
			// Non-wall hits drop grinding or dodging back to standard, except a dodging avatar
			// touching a football, or when DemoMode forces the circle to stay.
			if (!theOtherCollider.CompareTag("Wall")) { //could theoretically get footballs that are not there because of ignoring collisions. Just a warning, not relevant right now.
				if (state != State.dodging || !theOtherCollider.CompareTag(footballTag)) {
					if (!DemoMode.ForceCircleStay()) { 
						state = State.standard;
					}
				}
			}

			if (theOtherCollider.CompareTag("Wall")) {
				AudioManager.Instance.AvatarHitWall(this);
				playerTouchedAWallDuringThisGame = true;
			}
			// In the arena and tutorial modes, a hostile, non-friendly droplet hitting a non-evil
			// avatar starts its death and skips the hit sound; all other droplet hits only play
			// the sound.
			if (theOtherCollider.CompareTag(InkDroppletScript.IdentifierTag)) {
				InkDroppletScript attackingDroppletScript = collision.collider.GetComponent<InkDroppletCollider>().inkDroppletScript;
				bool didNotPlayHitSoundYet = true;
				if (canDie && !owner.isEvil && attackingDroppletScript.inkState == InkDroppletScript.InkState.hostile && !attackingDroppletScript.isFriendly(owner)) {
					if (GlobalData.GameMode == GameMode.ArenaPlay
						|| GlobalData.GameMode == GameMode.ArenaPractice
						|| GlobalData.GameMode == GameMode.ArenaTeamPlay
						|| GlobalData.GameMode == GameMode.Tutorial) {
						fadeToDeath(attackingDroppletScript.getOwner(), true);
						didNotPlayHitSoundYet = false;
					}
				}
				if (didNotPlayHitSoundYet) {
					AudioManager.Instance.AvatarHitDropplet(this, attackingDroppletScript);
				}
			}
		}
	}

	/// <summary>
	/// Starts the death sequence. The last-player check runs before the controller is told of this
	/// death; then the main collider is turned off and the avatar stopped. The fade trigger is
	/// turned on only when giveDroppletsToKiller is set, which is the arena-hit path.
	/// </summary>
	private void fadeToDeath(PlayerAvatarScript killer, bool giveDroppletsToKiller) {
		if (owner.GameController.PlayersLeftAlive() <= 1)
		{
			lastPlayerToDieThisRound = true;
		}
		owner.GameController.PlayerDiedAndAvatarStartDisappearing(this);
		owner.Killer = killer;
		owner.IsDead = true;
		mainCollider.enabled = false;
		ownRigidbody.velocity = Vector3.zero;

		if (giveDroppletsToKiller) {
			fadeToDeathTrigger.enabled = true;
		}

		if (canHaveFollowers) {
			bool isLastDeathInTraining = false;
			if (UniversalGameController.endTrainingAfterFirstDeath) {
				isLastDeathInTraining = !killer.isEvil; //in training, player creates the last fatal collision usually. potato trick is excluded from this. so this is basically a replacement of lastPlayerToDieThisRound if no player is there.
			}
			else {
				isLastDeathInTraining = !lastPlayerToDieThisRound;
			}
			// Followers go to a living killer unless this death leaves no avatar alive (in training:
			// unless an evil avatar killed), as a dying owner's droplets do in InkDroppletScript.
			// Otherwise each becomes an orphan. Either way this avatar's list ends empty.
			if (!killer.IsDead && isLastDeathInTraining) {
				for (int i = 0; i < followers.Count; i++) {
					followers[i].followNewAvatar(killer, true, false, false, true, false, null);
					//fourth: allows changing mode without problems. fifth: disables automatic inversion of isEvil for followers for delayed correct state visuals. sixth: disables automatic activation of tag to determine later whether it was a killer with followers directly
				}
				killer.playerBody.addFollowers(followers);
			}
			else {
				for (int i = 0; i < followers.Count; i++) {
					followers[i].becomeOrphan(killer.isEvil);
				}
			}
			followers.Clear();
		}

		// Restarts the 100-step growth that FixedUpdateCustom runs before owner.Die.
		currentDeathFadeGrowthStage = 0;
		state = State.fadeToDeath;
		GraphicalBody.fadeToDeath();
		opticalTrailController.gameObject.SetActive(false);
	}

	/// <summary>
	/// Re-faces the velocity after bouncing and clears the stay counter.
	/// </summary>
	void OnCollisionExit(Collision collision) {
		LookInDirectionOfVelocity();
		stayedInCollisionForXPhysicsFrames = 0;
	}

	void OnCollisionStay(Collision collision) {
		if (state != State.fadeToDeath) {
			Transform theOtherCollider = collision.collider.transform;
			if (theOtherCollider.CompareTag(InkDroppletScript.IdentifierTag) || theOtherCollider.CompareTag(IdentifierTag)) {
				//repair bug at two players glitching into each other by fixing it when the two players hit each other
				//this is a real super edgey case and will hopefully not require this repair but practise (3000 games) showed it is required. Better something ugly than a bug.
				//this method is from the perspective of the first collider ("this"), while the other (referenced by "theOtherCollider") has a different perspecive.
				Vector3 myNewPosition = transform.position;
				// Stuck means moving less than 0.1 units since the previous stay callback, or
				// having zero velocity. The tie-break below returns without updating
				// lastPositionInCollisionStay.
				if (Vector3.Distance(lastPositionInCollisionStay, myNewPosition) < 0.1f || ownRigidbody.velocity == Vector3.zero) {
					if (UnityEngine.Application.isEditor) {
						Debug.Log("fixing player interlock bug. Frame: " + Time.frameCount + " Distance: " + Vector3.Distance(transform.position, theOtherCollider.position));
					}
					PlayerBody otherCollider = null;
					InkDroppletScript otherInkDroppletScript = null;
					if (theOtherCollider.CompareTag(IdentifierTag)) {
						otherCollider = theOtherCollider.GetComponent<PlayerBody>();
						if (otherCollider != null && otherCollider.owner.PlayerColor.ID > owner.PlayerColor.ID) { //the other one will fixed the issue and not this one
							return;
						}
					}
					else if (theOtherCollider.CompareTag(InkDroppletScript.IdentifierTag)) {
						InkDroppletCollider inkDropplgetCollider = theOtherCollider.GetComponent<InkDroppletCollider>();
						if (inkDropplgetCollider != null) {
							otherInkDroppletScript = inkDropplgetCollider.inkDroppletScript;
						}
					}
					// Both bodies move apart about their midpoint until they are their old
					// distance plus 9 apart; bodies 4 apart end 13 apart, each 6.5 from the
					// middle.
					float minimumRadius = 9f;
					Vector2 position1 = transform.position;
					Vector2 position2 = theOtherCollider.position;
					Vector2 difference = position2 - position1;
					float distance = difference.magnitude;
					if (distance == 0.0f) { //otherwise we get NaN values for normalized
						difference = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
						distance = difference.magnitude;
					}
					Vector2 middle = (position1 + position2) / 2f;
					Vector2 normalToneEqualOne = (difference.normalized * (distance + minimumRadius)) / 2f;
					Vector2 newPosition1 = middle - normalToneEqualOne;
					Vector2 newPosition2 = middle + normalToneEqualOne;
					transform.position = new Vector3(newPosition1.x, newPosition1.y, transform.position.z);
					theOtherCollider.position = new Vector3(newPosition2.x, newPosition2.y, theOtherCollider.position.z);
					// This avatar moves away from the other at its current speed. Another avatar
					// gets the exact opposite velocity; a droplet is sent the opposite way at
					// InkDroppletScript.maxSpeedNormal.
					Vector3 velocity1 = (-normalToneEqualOne).normalized * ownSpeed;
					ownRigidbody.velocity = velocity1;
					if (otherCollider != null) {
						otherCollider.ownRigidbody.velocity = -ownRigidbody.velocity;
					}
					else if (otherInkDroppletScript != null) {
						Vector3 velocity2 = (-ownRigidbody.velocity).normalized * InkDroppletScript.maxSpeedNormal; //default movement for bullets
						otherInkDroppletScript.GetOwnRigidbody().velocity = velocity2;
					}
					lastPositionInCollisionStay = myNewPosition;
				}
				else {
					lastPositionInCollisionStay = myNewPosition;
				}
			}
		}
	}

	/// <summary>
	/// Trigger contacts can kill only in follower modes; a dying avatar ignores them.
	/// </summary>
	public void OnTriggerEnter(Collider other) {
		if (state != State.fadeToDeath) {
			checkForHostileInkDroppletInTrailsMode(other);
		}
	}

	private void checkForHostileInkDroppletInTrailsMode(Collider other) {
		if (canHaveFollowers && other.transform.CompareTag(InkDroppletScript.IdentifierTag)) {
			InkDroppletScript otherScript = other.GetComponent<Collider>().transform.GetComponent<InkDroppletCollider>().inkDroppletScript;
			if (otherScript.inkState == InkDroppletScript.InkState.hostile && !otherScript.isFriendly(owner)) {
				if (!owner.isEvil) {
					// The killer is read before PlayerDestroyed is called on the droplet, and the
					// death passes false so the fade trigger stays off.
					PlayerAvatarScript killer = otherScript.getOwner();
					otherScript.PlayerDestroyed();
					fadeToDeath(killer, false);
				}
			}
		}
	}

	/// <summary>
	/// Repeats the check on every stay, so a droplet that turns hostile while already overlapping
	/// still kills.
	/// </summary>
	public void OnTriggerStay(Collider other) {
		if (state != State.fadeToDeath) {
			checkForHostileInkDroppletInTrailsMode(other);
		}
	}

	/// <summary>
	/// Remembers the rail being entered. While grinding it is ignored, so the orbit center cannot
	/// switch in the middle of an orbit.
	/// </summary>
	public void CustomOnTriggerEnter(Collider other) {
		if (state != State.fadeToDeath) {
			Transform theOtherCollider = other.transform;
			if (theOtherCollider.CompareTag(RailScript.IdentifierTag)) {
				if (state != State.grinding) {
					circleCenter = theOtherCollider.position;
					circleRadius = theOtherCollider.lossyScale.x;
					currentRail = other.gameObject;
					inRail = true;
				}
			}
		}
	}

	/// <summary>
	/// Only leaving the remembered rail clears inRail; leaving some other overlapping rail keeps
	/// the current one.
	/// </summary>
	public void CustomOnTriggerExit(Collider other) {
		if (state != State.fadeToDeath) {
			Transform theOtherCollider = other.transform;
			if (theOtherCollider.CompareTag(RailScript.IdentifierTag) && other.gameObject == currentRail) {
				inRail = false;
			}
		}
	}

	internal void makeEvil() {
		GraphicalBody.makeEvil();
	}

	/// <summary>
	/// Chains the new droplet behind the current last follower, so it is then placed 10 steps
	/// behind it.
	/// </summary>
	public void addFollower(InkDroppletScript newFollower, bool addedByNormalCollectionByPlayer) {
		if (addedByNormalCollectionByPlayer) {
			hasNormallyCollectedAtLeastOneDroppletThisRound = true;
		}
		if (followers.Count > 0) {
			InkDroppletScript lastFollower = followers[followers.Count - 1];
			newFollower.setPredecessor(lastFollower);
		}
		followers.Add(newFollower);
	}

	/// <summary>
	/// Links the first incoming droplet behind the current last follower and each incoming droplet
	/// behind the previous one. When either list is empty no setPredecessor call is made.
	/// </summary>
	public void addFollowers(List<InkDroppletScript> newFollowers) {
		if (followers.Count > 0 && newFollowers.Count > 0) {
			InkDroppletScript lastFollower = followers[followers.Count - 1];
			newFollowers[0].setPredecessor(lastFollower);
			for (int i = 1; i < newFollowers.Count; i++) {
				newFollowers[i].setPredecessor(newFollowers[i - 1]);
			}
		}

		followers.AddRange(newFollowers);
	}

	/// <summary>
	/// Each follower behind the removed one is told its predecessor disappeared before the removal;
	/// a droplet that is not in the list is only logged.
	/// </summary>
	public void removeFollower(InkDroppletScript followerToBeRemoved) {
		int indexOfDeadInklet = followers.IndexOf(followerToBeRemoved);
		if (indexOfDeadInklet == -1) {
			Debug.Log("index is -1");
			return;
		}
		for (int i = indexOfDeadInklet + 1; i < followers.Count; i++) {
			followers[i].predecessorDisapperead();
		}
		followers.RemoveAt(indexOfDeadInklet);
	}

	/// <summary>
	/// Grows the buffer when the droplet count outgrows it, doubling the droplet part: 8 droplets
	/// need 90 slots, so the new size is 170. A full buffer is unrolled oldest-first into the new
	/// array, and writing continues right after the copied entries; a buffer that is not full keeps
	/// its order through Array.Resize.
	/// </summary>
	public void notifyOfMoreInkDroppletsProduced() {
		if (numberOfEntrysPathRecorder < GlobalPrefabManager.CurrentNumberOfDropplets*timeStepsBetweenFollowerDropplets + timeStepsBetweenFollowerDropplets) {
			numberOfEntrysPathRecorder = GlobalPrefabManager.CurrentNumberOfDropplets*timeStepsBetweenFollowerDropplets * 2 + timeStepsBetweenFollowerDropplets;
			if (pathRecorderFilled) {
				Vector3[] resized = new Vector3[numberOfEntrysPathRecorder];
				int index = 0;
				//copy old content
				for (int i = addingIndexPathRecorder; i < positionsPathRecorder.Length; i++) {
					resized[index] = positionsPathRecorder[i];
					index++;
				}
				for (int i = 0; i < addingIndexPathRecorder; i++) {
					resized[index] = positionsPathRecorder[i];
					index++;
				}
				pathRecorderFilled = false;
				addingIndexPathRecorder = positionsPathRecorder.Length; //only increex length, not more entries!
				positionsPathRecorder = resized;
			}
			else {
				Array.Resize<Vector3>(ref positionsPathRecorder, numberOfEntrysPathRecorder);
			}
		}
	}

	/// <summary>
	/// Captures the starting scale of the fade trigger; run it before resetAll.
	/// </summary>
	public void initialSetup() {
		initialDeathFadeGrowthVector = fadeToDeathTrigger.transform.localScale;
	}

	/// <summary>
	/// Sets the velocity so that one fixed step reaches the goal in x and y; the z difference is
	/// dropped by the Vector2 conversion.
	/// </summary>
	public void followInCircle(Vector3 goalPosition) {
		Vector3 difference = new Vector2(goalPosition.x - transform.position.x, goalPosition.y - transform.position.y);
		ownRigidbody.velocity = difference / Time.fixedDeltaTime;
	}

	public void goToPositionInCircleImmediately(Vector3 newPosition) {
		transform.position = new Vector3(newPosition.x, newPosition.y, transform.position.z);
	}

	/// <summary>
	/// Leaves round-start following and enables collisions. Setting framesSinceLastDodge to 2
	/// allows a dodge immediately.
	/// </summary>
	internal void releaseFromStartingPosition() {
		if (spawnCircleLeader != null) {
			spawnCircleLeader.removeFromCircle(this);
		}
		gameObject.layer = playerLayer;
		state = State.standard;
		framesSinceLastDodge = 2;
	}

	public void startToFollowInCircle(CircleLeader leader) {
		spawnCircleLeader = leader;
	}

	/// <summary>
	/// Stored for later rounds: gotoTutorialSideStartingPosition places the avatar there, and
	/// slowMovementStartAndReset reuses the direction.
	/// </summary>
	internal void SetTutorialSideStartPosition(float nextWidth, float nextHeight, Vector3 movementDirection) {
		tutorialSideStartPosition = new Vector2(nextWidth, nextHeight);
		tutorialSideStartMovementDirection = movementDirection;
	}

	public void gotoTutorialSideStartingPosition() {
		// Sets the stored velocity and xy position, keeping the current z.
		ownRigidbody.velocity = tutorialSideStartMovementDirection;
		transform.position = new Vector3(tutorialSideStartPosition.x, tutorialSideStartPosition.y, transform.position.z);
	}
}
