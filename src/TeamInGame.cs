/*
 * Tracks one team's members, colour, evil flag and scores. It also counts members that have died
 * and members that have also disappeared. AllPlayersDead and AllPlayersDeadAndDisappeared compare
 * these counters with the member count, and AllPlayersRevived resets both. Two teams count as the
 * same when their Teams values are equal.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeamInGame  {

    //all players of the same team get the same score, as this is the team's score
    private Teams teamNumber;

    /// <summary>
    /// These are plain counters with no duplicate check, so reporting the same player's death twice
    /// counts it twice.
    /// </summary>
    private int deadPlayersInTeam=0;
    private int deadAndDisappearedInTeam=0;

    private List<PlayerData> members=new List<PlayerData>();
    private ColorContainer teamColor;
    private float score=0;
    private float scoreGainedThisRound=0;

    private bool isEvil = false;
    //every player needs a reference to his team to have acess to team score.
    //deaths and pushes calculate with teams, not single players.
    public TeamInGame(Teams teamNumber, ColorContainer teamColor, bool isEvil)
    {
        this.teamNumber = teamNumber;
        this.teamColor = teamColor;
        this.isEvil = isEvil;
    }

    public void PlayerInTeamDied()
    {
        this.deadPlayersInTeam++;
    }
    public void PlayerInTeamDisappearedAfterDeath()
    {
        this.deadAndDisappearedInTeam++;
    }

    public void AllPlayersRevived()
    {
        this.deadPlayersInTeam=0;
        this.deadAndDisappearedInTeam = 0;
    }

    public bool AllPlayersDead()
    {
        // Uses >=, so a count above the member total still reads as all dead. A team with no
        // members always reads as all dead, since 0 >= 0.
        return (deadPlayersInTeam>=this.members.Count);
    }
    public bool AllPlayersDeadAndDisappeared()
    {
        return (deadAndDisappearedInTeam >= this.members.Count);
    }

    public Teams TeamNumber
    {
        get { return teamNumber; }
    }

    public ColorContainer TeamColor
    {
        get { return teamColor; }
    }

    public bool IsEvil
    {
        get { return isEvil; }
    }

    public float Score
    {
        get { return score; }
        set { this.score = value; }
    }

    public float ScoreGainedThisRound
    {
        get { return scoreGainedThisRound; }
        set { scoreGainedThisRound = value; }
    }

    public void addMember(PlayerData member)
    {
        this.members.Add(member);
    }

    public List<PlayerData> getMembers()
    {
        // Returns the stored list itself, so a caller's changes to it change this team's members.
        return this.members;
    }

    public bool sameTeam(TeamInGame otherTeam)
    {
        return otherTeam.teamNumber.Equals(this.teamNumber);
    }
    public bool sameTeam(Teams otherTeam)
    {
        return otherTeam.Equals(this.teamNumber);
    }
}
