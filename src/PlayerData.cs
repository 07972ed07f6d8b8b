/*
 * Holds one player's input, colour, number, scores and avatar, and joins the given team on
 * construction. CompareTo ranks players by higher total score first. Ties go to the lower score
 * gained this round, then to the higher ScoreDuringLastGame of the colour.
 */
using UnityEngine;

public class PlayerData : System.IComparable<PlayerData>
{
    private SingleButtonInput input;
    private ColorContainer color;
    private float score = 0;
    private float scoreGainedThisRound = 0;
    private int playerNumber;
    private TeamInGame team=null;

    private PlayerAvatarScript avatar = null;

    public PlayerData(SingleButtonInput newInput, ColorContainer newColor, int newPlayerNumber, TeamInGame team)
    {
        this.input=newInput;
        this.color=newColor;
        this.playerNumber=newPlayerNumber;
        this.team = team;
        // team must not be null. Registering here means each PlayerData is counted among its
        // team's members from the moment it is created.
        team.addMember(this);
    }

    public PlayerAvatarScript Avatar
    {
        get { return avatar; }
        set { avatar = value; }
    }

    public TeamInGame Team
    {
        get { return team; }
    }

    public ColorContainer Color
    {
        get { return color; }
        set { color = value; }
    }

    public int PlayerNumber
    {
        get { return playerNumber; }
        set { playerNumber = value; }
    }

    public float Score
    {
        get { return score; }
        set { score = value; }
    }

    public SingleButtonInput Input
    {
        get { return input; }
        set { input = value; }
    }

    public float ScoreGainedThisRound
    {
        get { return scoreGainedThisRound; }
        set { scoreGainedThisRound = value; }
    }

    public int CompareTo(PlayerData other)
    {
        // Scores are truncated to int before subtracting, so 7.9 and 7.1 tie. For example, other
        // 10 and this 7 give 3, which places this after other.
        int result= ((int)other.Score)-((int)this.Score);
        if (result == 0)
        {
            result = ((int)this.ScoreGainedThisRound) - ((int)other.ScoreGainedThisRound);
        }
        if (result == 0)
        {
            result = other.color.ScoreDuringLastGame-this.color.ScoreDuringLastGame;
        }
        return result;
    }
}
