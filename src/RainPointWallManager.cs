/*
 * Creates and drives both teams' rain point walls for a game and counts how many each side has
 * lost. initializeForNewGame rebuilds the walls only when a team colour changed: it builds the
 * shared fade tables, initializes the team 1 walls and clones their parent as a turned team 2 set.
 * It then picks the golden-goal or normal layout and starts a round with staggered appearances.
 * Walls report back through WallDisappearing when a hit starts their fade, which drives background
 * changes and explosion sounds, and through wallGone when it ends, which tells the game controller
 * once a side has none left.
 */
using UnityEngine;
using System.Collections.Generic;

public class RainPointWallManager : MonoBehaviour
{
    const int playFieldHalfWidth = 40;
    /// <summary>
    /// Static, so every manager instance shares it; initializeForNewGame sets it to 1 in golden
    /// goal and to 5 otherwise.
    /// </summary>
    static int numberOfWallsPerSide = 5;
    const int normalNumberOfWallsperSide = 5;
    public int wallsGoneTeam1;
    public int wallsGoneTeam2;
    public Transform Team1WallParent;
    public List<RainPointWall> originalTeam1Walls;
    public Transform Team2WallParent;
    List<RainPointWall> allWalls = new List<RainPointWall>();

    TeamInGame team1;
    TeamInGame team2;

    ColorContainer team1Color;
    ColorContainer team2Color;

    List<RainPointWall> team1WallsList = new List<RainPointWall>();
    List<RainPointWall> team2Walls = new List<RainPointWall>();

    UniversalGameController gameController;

    bool trainingMode;
    bool goldenGoal;
    bool oneTeamBasicallyLostAlready;

    /// <summary>
    /// Decremented as soon as a wall starts to disappear, whereas wallsGone counts walls whose
    /// fade-out has finished.
    /// </summary>
    int wallsLeftTeam1;
    int wallsLeftTeam2;

    public bool OneTeamBasicallyLostAlready { get { return oneTeamBasicallyLostAlready; } }

    public void initializeForNewGame(TeamInGame team1, TeamInGame team2, UniversalGameController gameController)
    {
        oneTeamBasicallyLostAlready = false;
        this.team1 = team1;
        this.team2 = team2;
        this.gameController = gameController;
        trainingMode = GlobalData.GameMode == GameMode.RainPractice;
        goldenGoal = !trainingMode && RainGoldenGoalDataController.GoldenGoalModifier == GoldenGoalModification.On;
        // A colour change forces a full rebuild because the fade tables and wall colours are baked
        // per team colour.
        if (!team1.TeamColor.sameColor(team1Color) || !team2.TeamColor.sameColor(team2Color))
        {
            if (Team2WallParent != null)
            {
                Destroy(Team2WallParent.gameObject);
            }
            team1WallsList = new List<RainPointWall>();
            team2Walls = new List<RainPointWall>();
            allWalls = new List<RainPointWall>();

            team1Color = team1.TeamColor;
            team2Color = team2.TeamColor;

            // Must come before any initialize call, which reads the tables it builds.
            originalTeam1Walls[0].initializeFadingColors();

            for (int i = 0; i < originalTeam1Walls.Count; ++i)
            {
                originalTeam1Walls[i].initialize(team1,this);
                team1WallsList.Add(originalTeam1Walls[i]);
                allWalls.Add(originalTeam1Walls[i]);
            }

            // The clone copies the team 1 walls, then turns 180° about z so each copied wall lands
            // at the opposite position through the parent's centre.
            GameObject team2WallObject = Instantiate<GameObject>(Team1WallParent.gameObject);
            Team2WallParent = team2WallObject.transform;
            Team2WallParent.parent = transform;
            Team2WallParent.localScale = Vector3.one;
            Team2WallParent.Rotate(Vector3.forward, 180f);
            // initialize deactivated the walls before the copy was made, so includeInactive true
            // is needed to find them.
            RainPointWall[] rainPointWalls = Team2WallParent.GetComponentsInChildren<RainPointWall>(true);
            for (int i = 0; i < rainPointWalls.Length; ++i)
            {
                rainPointWalls[i].initialize(team2,this);
                team2Walls.Add(rainPointWalls[i]);
                allWalls.Add(rainPointWalls[i]);
            }
        }
        if (goldenGoal)
        {
            numberOfWallsPerSide = 1;
            // Team 2 walls are indexed with the team 1 index, relying on the clone keeping the
            // same count and order.
            for(int i= 0; i < team1WallsList.Count; ++i)
            {
                if (team1WallsList[i].isGoldenGoalWall)
                {
                    team1WallsList[i].gameObject.SetActive(true);
                }
                else
                {
                    team1WallsList[i].gameObject.SetActive(false);
                }

                if (team2Walls[i].isGoldenGoalWall)
                {
                    team2Walls[i].gameObject.SetActive(true);
                }
                else
                {
                    team2Walls[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            numberOfWallsPerSide = normalNumberOfWallsperSide;
            for(int i = 0; i < team1WallsList.Count; ++i)
            {
                team1WallsList[i].gameObject.SetActive(true);
                team2Walls[i].gameObject.SetActive(true);
            }
        }
        transform.localScale = new Vector3(GlobalData.getMapZoom(), GlobalData.getMapZoom(), 1f);
        newRound();
    }

    void newRound()
    {
        oneTeamBasicallyLostAlready = false;
        wallsGoneTeam1 = 0;
        wallsGoneTeam2 = 0;

        wallsLeftTeam1 = numberOfWallsPerSide;
        wallsLeftTeam2 = numberOfWallsPerSide;


        // Walls appear in list order 0.2 s apart from 2 s, e.g. 2.0, 2.2, 2.4, 2.6 and 2.8 for
        // five walls; the counter also advances for walls skipped in golden goal.
        float delay = 2f;
        float delayBetweenMovesToOpticalLayer = 0.2f;
        float delayCounter = delay;
         for (int i = 0; i < team1WallsList.Count; ++i)
         {
            if(!goldenGoal || team1WallsList[i].isGoldenGoalWall)
            {
            team1WallsList[i].resetAndAppear(delayCounter);
            }
            delayCounter += delayBetweenMovesToOpticalLayer;
         }
        delayCounter = delay;
         for (int i = 0; i < team2Walls.Count; ++i)
         {
            if (!goldenGoal || team2Walls[i].isGoldenGoalWall)
            {
                team2Walls[i].resetAndAppear(delayCounter);
            }
            delayCounter += delayBetweenMovesToOpticalLayer;
        }
        
        // An evil team 2 has its walls hidden for the round.
        if (team2.IsEvil)
        {
            Team2WallParent.gameObject.SetActive(false);
        }
        else
        {
            Team2WallParent.gameObject.SetActive(true);
        }
    }

    public void FixedUpdateCustom()
    {
        for (int i = 0; i < allWalls.Count; ++i)
        {
            allWalls[i].FixedUpdateCustom();
        }
    }

    public void wallGone(RainPointWall rainPointWall)
    {
        if (rainPointWall.Team.sameTeam(team1))
        {
            wallsGoneTeam1++;
            // Compared with equality, so the controller is told once, when the side's last wall
            // finishes fading.
            if (wallsGoneTeam1 == numberOfWallsPerSide)
            {
                gameController.allPointWallsGoneForTeam(team1);
            }
        }
        else
        {
            wallsGoneTeam2++;
            if (wallsGoneTeam2 == numberOfWallsPerSide)
            {
                gameController.allPointWallsGoneForTeam(team2);
            }
        }
    }

    internal float WallsLeft()
    {
        return wallsLeftTeam1 + wallsLeftTeam2;
    }

    internal float WallsLeftPerTeam(Teams teams)
    {
        if(teams== Teams.team1)
        {
            return wallsLeftTeam1;
        }
        return wallsLeftTeam2;
    }


    internal void WallDisappearing(RainPointWall rainPointWall)
    {
        
        // Checked before the decrement, so the background changes for each lost wall while both
        // sides still had walls, including the one that empties a side.
        bool bothSidesHadWallsLeft = false;
        if(wallsLeftTeam1!=0 && wallsLeftTeam2!= 0) { bothSidesHadWallsLeft = true; }
        if (rainPointWall.Team.TeamNumber == Teams.team1)
        {
            wallsLeftTeam1--;
        }
        else
        {
            wallsLeftTeam2--;
        }

        if(bothSidesHadWallsLeft && !trainingMode)
        {
            gameController.ChangeBackgroundForGoalOrWallDisappeared();
        }
        // In golden goal, every explosion marks the game as decided. Otherwise the wall that
        // empties a side, such as team 1 going from 1 wall to 0, gets the final sound, and every
        // wall after that gets the normal one.
        if(numberOfWallsPerSide == 1)
        {
            AudioManager.Instance.RainWallExplodes(rainPointWall);
            oneTeamBasicallyLostAlready = true;
        }
        else if(oneTeamBasicallyLostAlready)
        {
            AudioManager.Instance.RainWallExplodes(rainPointWall);
        }
        else if(wallsLeftTeam1==0 || wallsLeftTeam2 == 0)
        {
            AudioManager.Instance.RainWallExplodes_Final(rainPointWall);
            oneTeamBasicallyLostAlready = true;
        }
        else
        {
        AudioManager.Instance.RainWallExplodes(rainPointWall);
        }
    }
}
