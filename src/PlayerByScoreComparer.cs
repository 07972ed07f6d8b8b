/*
 * Orders players by descending score by comparing y to x, so a sorted list starts with the leader.
 */
using System.Collections.Generic;

public class PlayerByScoreComparer : IComparer<PlayerData>
{
	public int Compare(PlayerData x, PlayerData y)
	{
		return y.Score.CompareTo(x.Score);
	}
}
