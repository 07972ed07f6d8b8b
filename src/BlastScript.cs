using UnityEngine;

/// <summary>
/// A blast from the pool, tagged "Blast" with a trigger collider. It waits until an avatar or an
/// active blast touches it, then grows along growingCurve and fades along colorFadeCurve. While
/// active, every droplet it reaches takes its owner and colour (InkDroppletScript.OnTriggerEnter).
/// Afterwards it goes back to the pool and tells BlastSpawnHandler.
/// </summary>
public class BlastScript : ObjectTopLevelScript {

	/// <summary>
	/// decorative: a celebration blast of the game end, which has no owner and colours nothing.
	/// </summary>
	public enum BlastState {waiting, active, decorative};

	public static AnimationCurve growingCurve;
	public static AnimationCurve colorFadeCurve;
	public static AnimationCurve disappearInTrainingCurve;

	public const string IdentifierTag = "Blast";

	/// <summary>
	/// 50 physics steps, one second.
	/// </summary>
	private const int timeStepsForExplosion = 50;
	private const float maximumExplosionScaleFactor = 8f;
	private const int droppletsForManySpheresAchievement = 10;

	private static bool goalMode = false;
	private static bool teamMode = false;
	private static bool trainingMode = false;
	private static Vector3 standardLocalScale = Vector3.one;

	public RageSpline graphics;
	public BlastState blastState = BlastState.waiting;

	private PrefabManager<BlastScript> prefabManager;
	private PlayerAvatarScript owner;
	private ColorContainer color;
	private int timeStepsForExplosionPassed;
	private int droppletsColored;
	private bool reportWhenFinished;

	public PlayerAvatarScript Owner {
		get { return owner; }
	}

	public ColorContainer Color {
		get { return color; }
	}

	/// <summary>
	/// Must run for the current mode before the first blast explodes.
	/// </summary>
	public static void setupBlastGameMode() {
		goalMode = GlobalData.GameMode == GameMode.GoalPlay || GlobalData.GameMode == GameMode.GoalPractice;
		teamMode = GlobalData.CurrentModeIsTeamMode();
		trainingMode = GlobalData.GameModeIsPracticeMode();
	}

	public override void resetObject() {
		blastState = BlastState.waiting;
		owner = null;
		color = GlobalColors.White;
		timeStepsForExplosionPassed = 0;
		droppletsColored = 0;
		reportWhenFinished = false;
		transform.localScale = standardLocalScale;
		showColor(1f);
	}

	public void OnTriggerEnter(Collider other) {
		if (blastState != BlastState.waiting) {
			return;
		}
		if (other.transform.CompareTag(PlayerBody.IdentifierTag)) {
			PlayerAvatarScript avatar = other.GetComponentInParent<PlayerBody>().getOwner();
			AudioManager.Instance.BlastStartsExploding_AfterHitByAvatar(this, avatar);
			explode(avatar, teamMode ? avatar.Player.Team.TeamColor : avatar.Player.Color);
		} else if (other.transform.CompareTag(IdentifierTag)) {
			BlastScript otherBlast = other.GetComponent<BlastScript>();
			if (otherBlast != null && otherBlast.blastState == BlastState.active) {
				AudioManager.Instance.BlastStartsExploding_AfterHitByOtherBlast(this, otherBlast);
				explode(otherBlast.owner, otherBlast.color);
			}
		}
	}

	private void explode(PlayerAvatarScript newOwner, ColorContainer newColor) {
		owner = newOwner;
		color = newColor;
		blastState = BlastState.active;
		reportWhenFinished = true;
		startExplosion();
		if (goalMode) {
			BlastSpawnHandler.Instance.activatedBlastInGoalMode();
		}
	}

	public void ExplodeWithRandomColor() {
		owner = null;
		color = GlobalColors.getRandomNicePlayerColor();
		blastState = BlastState.decorative;
		startExplosion();
	}

	/// <summary>
	/// The team's first member stands in as owner, as InkDroppletScript.becomeEvil does.
	/// </summary>
	public void startExplosionInRainMode(TeamInGame team) {
		owner = team.getMembers()[0].Avatar;
		color = team.TeamColor;
		blastState = BlastState.active;
		startExplosion();
	}

	private void startExplosion() {
		timeStepsForExplosionPassed = 0;
		transform.position = new Vector3(transform.position.x, transform.position.y, GlobalOpticalLayers.getNextGeneralExplosionLayer());
		showColor(1f);
	}

	public void SphereHasBeenColoredByThisBlast() {
		droppletsColored++;
		if (droppletsColored == droppletsForManySpheresAchievement) {
			SteamStatsAndAchievements.getInstance().SetColoredManySpheresWithOneBlastThisGame();
		}
	}

	public override void FixedUpdateCustom() {
		if (blastState == BlastState.waiting) {
			return;
		}
		timeStepsForExplosionPassed++;
		if (timeStepsForExplosionPassed > timeStepsForExplosion) {
			bool report = reportWhenFinished;
			deactivateObject();
			if (report) {
				BlastSpawnHandler.Instance.BlastFinishedExplodingInGame();
			}
		} else {
			float progress = timeStepsForExplosionPassed / (float)timeStepsForExplosion;
			float scale = 1f + (maximumExplosionScaleFactor - 1f) * growingCurve.Evaluate(progress);
			transform.localScale = new Vector3(standardLocalScale.x * scale, standardLocalScale.y * scale, standardLocalScale.z);
			// In practice a blast fades out along its own curve.
			showColor(trainingMode ? disappearInTrainingCurve.Evaluate(progress) : colorFadeCurve.Evaluate(progress));
		}
	}

	public override void UpdateCustom() {
	}

	private void showColor(float alpha) {
		UnityEngine.Color shown = color.Color;
		shown.a = alpha;
		graphics.SetFillColor1(shown);
		graphics.RefreshMesh();
	}

	public override void deactivateObject() {
		blastState = BlastState.waiting;
		prefabManager.deactivate(this);
	}

	public override void destroyObject() {
		Destroy(gameObject);
	}

	public override void initializeObjectFirstTime() {
		prefabManager = GlobalPrefabManager.getBlastManager();
		standardLocalScale = transform.localScale;
		color = GlobalColors.White;
	}

	public override void initializeVariablesForCopy() {
		prefabManager = GlobalPrefabManager.getBlastManager();
	}
}
