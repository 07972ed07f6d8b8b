#if !UNITY_FLASH
#endif
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class GoalWallManager : MonoBehaviour {

	private const int playFieldHalfWidth=40;

	private const int normalNumberOfWallsPerSide=3;

	private static int numberOfWallsPerSide=normalNumberOfWallsPerSide;

	private List<GoalWall> allWalls=new List<GoalWall>();

	public int wallsGoneTeam1;
	public int wallsGoneTeam2;
	public Transform Team1WallParent;
	public Transform Team2WallParent;
	private TeamInGame team1;
	private TeamInGame team2;
	private ColorContainer team1Color;
	private ColorContainer team2Color;
	public List<GoalWall> team1Walls;
	private List<GoalWall> team1WallsList=new List<GoalWall>();
	private List<GoalWall> team2Walls=new List<GoalWall>();
	private UniversalGameController gameController;
	private bool trainingMode;

	private float lastPixelPerWorldUnit = -1;

	private bool goldenGoal;
	private bool oneTeamBasicallyLostAlready;
	private int wallsLeftTeam1;
	private int wallsLeftTeam2;

	private float[] timeOfFirstWallDestroyed=new float[2];

	private const float timeForCompleteWallDestructionToAwardAchievement=12f;

	public void initializeForNewGame(TeamInGame team1,TeamInGame team2,UniversalGameController gameController){
		oneTeamBasicallyLostAlready = false;
		this.team1 = team1;
		this.team2 = team2;
		this.gameController = gameController;
		bool wasTrainingMode = trainingMode;
		trainingMode = GlobalData.GameMode == GameMode.GoalPractice;
		if (trainingMode) {
			this.team2 = this.team1;
		}
		goldenGoal = false;
		if (!trainingMode) {
			goldenGoal = GoalGoldenGoalDataController.GoldenGoalModifier == GoldenGoalModification.On;
		}

		if (lastPixelPerWorldUnit != GlobalData.getPixelPerWorldUnit () || !(team1.TeamColor.sameColor (team1Color)) || !(team2.TeamColor.sameColor (team2Color)) || trainingMode != wasTrainingMode) {
			lastPixelPerWorldUnit = GlobalData.getPixelPerWorldUnit ();
			transform.localScale = new Vector3 (GlobalData.getMapZoom (), GlobalData.getMapZoom (), 1);
			if (Team2WallParent != null) {
				Destroy (Team2WallParent.gameObject);
			}
			team1WallsList = new List<GoalWall> ();
			team2Walls = new List<GoalWall> ();
			allWalls=new List<GoalWall>();
			team1Color = team1.TeamColor;
			team2Color = team2.TeamColor;
			for (int i = 0; i < team1Walls.Count; i++) {
				team1Walls [i].initializeEverything (this.team1, this,true);
				team1WallsList.Add (team1Walls [i]);
				allWalls.Add (team1Walls [i]);
			}

			GameObject copy = Instantiate (Team1WallParent.gameObject);
			Team2WallParent = copy.transform;
			Team2WallParent.parent = transform;
			Team2WallParent.localScale = Vector3.one;
			Team2WallParent.Rotate (Vector3.forward, 180);

			GoalWall[] allTeam2Walls = Team2WallParent.GetComponentsInChildren<GoalWall> (true);
			for (int i = 0; i < allTeam2Walls.Length; i++) {
				allTeam2Walls [i].initializeEverything (this.team2, this,false);
				team2Walls.Add (allTeam2Walls [i]);
				allWalls.Add (allTeam2Walls[i]);
			}
		}

		if (goldenGoal) {
			numberOfWallsPerSide = 1;
			for (int i = 1; i < team1WallsList.Count; i++) {
				team1WallsList [i].gameObject.SetActive (false);
				team2Walls [i].gameObject.SetActive (false);
			}
		} else {
			numberOfWallsPerSide = normalNumberOfWallsPerSide;
			for (int i = 0; i < team1WallsList.Count; i++) {
				team1WallsList [i].gameObject.SetActive (true);
				team2Walls [i].gameObject.SetActive (true);
			}
		}
		newRound ();
	}

	private void newRound(){
		oneTeamBasicallyLostAlready=false;
		wallsGoneTeam1 = 0;
		wallsGoneTeam2 = 0;
		wallsLeftTeam1 = numberOfWallsPerSide;
		wallsLeftTeam2 = numberOfWallsPerSide;

		timeOfFirstWallDestroyed [0] = 0;
		timeOfFirstWallDestroyed [1] = 0;

		float delay = 0;
		float gap = 0.2f;
		float currentDelay = delay;
		for (int i = 0; i < numberOfWallsPerSide; i++) {
			team1WallsList [i].resetAndAppear (currentDelay);
			currentDelay += gap;
		}
		currentDelay = delay;
		for (int i = 0; i < numberOfWallsPerSide; i++) {
			team2Walls [i].resetAndAppear (currentDelay);
			currentDelay += gap;
		}
	}

	public void FixedUpdateCustom(){
		for (int i = 0; i < allWalls.Count; i++) {
			allWalls [i].FixedUpdateCustom ();
		}
	}

	public void wallGone(GoalWall goalWall){
		if (trainingMode) {
			for (int i = 0; i < team2Walls.Count; i++) {
				if (goalWall == team2Walls [i]) {
					wallsGoneTeam2++;
					if (wallsGoneTeam2 == numberOfWallsPerSide) {
						gameController.allPointWallsGoneForTeam (team2);
					}
					return;
				}
			}
			wallsGoneTeam1++;
			if (wallsGoneTeam1 == numberOfWallsPerSide) {
				gameController.allPointWallsGoneForTeam (team1);
			}

		} else {
			if (goalWall.Team.sameTeam(team1)) {
				wallsGoneTeam1++;
				if (wallsGoneTeam1 == numberOfWallsPerSide) {
					gameController.allPointWallsGoneForTeam (team1);
				}
			} else {
				wallsGoneTeam2++;
				if (wallsGoneTeam2 == numberOfWallsPerSide) {
					gameController.allPointWallsGoneForTeam (team2);
				}
			}
		}
	}

	public bool OneTeamBasicallyLostAlready {
		get {
			return oneTeamBasicallyLostAlready;
		}
	}

	public void goalWallHitByFriendlyBullet ()
	{
		gameController.goalWallHitByFriendlyBullet();
	}

	internal float GoalsLeft ()
	{
		return wallsLeftTeam1 + wallsLeftTeam2;
	}

	internal float GoalsLeftPerTeam (Teams teams)
	{
		if (teams == Teams.team1) {
			return wallsLeftTeam1;
		}
		return wallsLeftTeam2;
	}

	internal void WallDisappearing (GoalWall goalWall)
	{
		bool wasALifeLeft = false;
		if (wallsLeftTeam1 != 0 && wallsLeftTeam2 != 0) {
			wasALifeLeft=true;
		}
		if (team1WallsList.Contains (goalWall)) {
			if (wallsLeftTeam1 == normalNumberOfWallsPerSide) {
				timeOfFirstWallDestroyed[0]=Time.time;
			} else if (wallsLeftTeam1 == 1 && numberOfWallsPerSide==normalNumberOfWallsPerSide) {
				if (Time.time - timeOfFirstWallDestroyed [0] < timeForCompleteWallDestructionToAwardAchievement) {
					SteamStatsAndAchievements.getInstance ().SetWreckingBallAchievedThisGame ();
				}
			}
			wallsLeftTeam1--;
		} else {
			if (wallsLeftTeam2 == normalNumberOfWallsPerSide) {
				timeOfFirstWallDestroyed[1]=Time.time;
			} else if (wallsLeftTeam2 == 1 && numberOfWallsPerSide==normalNumberOfWallsPerSide) {
				if (Time.time - timeOfFirstWallDestroyed [1] < timeForCompleteWallDestructionToAwardAchievement) {
					SteamStatsAndAchievements.getInstance ().SetWreckingBallAchievedThisGame ();
				}
			}
			wallsLeftTeam2--;
		}

		if (wasALifeLeft&&!trainingMode) {
			gameController.ChangeBackgroundForGoalOrWallDisappeared ();
		}

		if (numberOfWallsPerSide == 1) {
			AudioManager.Instance.GoalWallExplodes (goalWall);
			oneTeamBasicallyLostAlready = true;
		} else if (oneTeamBasicallyLostAlready) {
			AudioManager.Instance.GoalWallExplodes (goalWall);
		} else if (wallsLeftTeam1 == 0 || wallsLeftTeam2 == 0) {
			AudioManager.Instance.GoalWallExplodes_Last (goalWall);
			oneTeamBasicallyLostAlready = true;
		} else {
			AudioManager.Instance.GoalWallExplodes (goalWall);
		}
	}
}
