using UnityEngine;

/// <summary>
/// One player's avatar, beside its PlayerBody on the avatar prefab. The game controller drives it
/// through UpdateCustom and FixedUpdateCustom. Sorting puts the highest score first, with
/// PlayerData's tie rules.
/// </summary>
public class PlayerAvatarScript : MonoBehaviour, System.IComparable<PlayerAvatarScript> {

	public PlayerBody playerBody;

	private PlayerData player;
	private ColorContainer playerColor;
	private UniversalGameController gameController;
	private bool evil = false;
	private bool isDead = false;
	private bool diedThisGame = false;
	private PlayerAvatarScript killer;

	public PlayerData Player {
		get { return player; }
	}

	/// <summary>
	/// The colour the avatar was built with. Evil avatars keep it; their player is black.
	/// </summary>
	public ColorContainer PlayerColor {
		get { return playerColor; }
	}

	public Color color {
		get { return playerColor.Color; }
	}

	public bool isEvil {
		get { return evil; }
	}

	public bool IsDead {
		get { return isDead; }
		set {
			isDead = value;
			if (value) {
				diedThisGame = true;
			}
		}
	}

	public PlayerAvatarScript Killer {
		get { return killer; }
		set { killer = value; }
	}

	public UniversalGameController GameController {
		get { return gameController; }
	}

	public void setGameController(UniversalGameController controller) {
		gameController = controller;
	}

	public void setPlayer(PlayerData newPlayer) {
		player = newPlayer;
		player.Avatar = this;
	}

	/// <summary>
	/// Runs once per avatar when the manager builds it.
	/// </summary>
	public void setPropertiesAndSetup(ColorContainer newColor) {
		playerColor = newColor;
		if (playerBody == null) {
			playerBody = GetComponentInChildren<PlayerBody>(true);
		}
		playerBody.owner = this;
		foreach (DeathFadeTrigger trigger in GetComponentsInChildren<DeathFadeTrigger>(true)) {
			trigger.owner = this;
		}
		playerBody.GraphicalBody.setColor(newColor.Color);
		playerBody.opticalTrailController.setColor(newColor.Color);
		playerBody.initialSetup();
	}

	public void SetupForNewGame() {
		isDead = false;
		diedThisGame = false;
		killer = null;
	}

	public void makeEvil() {
		evil = true;
		playerBody.makeEvil();
		playerBody.opticalTrailController.setColor(GlobalColors.Black.Color);
	}

	/// <summary>
	/// Brings the avatar back to life for a round start or a tutorial respawn.
	/// </summary>
	public void slowMovementStartAndReset(bool startInFixedDirectionForTutorial) {
		isDead = false;
		killer = null;
		playerBody.slowMovementStartAndReset(startInFixedDirectionForTutorial);
	}

	public void UpdateCustom() {
		playerBody.UpdateCustom();
	}

	public void FixedUpdateCustom() {
		playerBody.FixedUpdateCustom();
	}

	/// <summary>
	/// Called when the death fade is over. The controller may bring the avatar straight back
	/// (tutorial), so it is switched off before the controller hears of it.
	/// </summary>
	public void Die() {
		gameObject.SetActive(false);
		gameController.PlayerDisappearedAfterDeath(this);
	}

	public bool hasEverDiedThisGame() {
		return diedThisGame;
	}

	public void notifyOfMoreInkDroppletsProduced() {
		playerBody.notifyOfMoreInkDroppletsProduced();
	}

	public int CompareTo(PlayerAvatarScript other) {
		return player.CompareTo(other.player);
	}
}
