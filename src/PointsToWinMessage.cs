/*
 * Shows a three-part localized message with a counter of the points the leader needs, slid into
 * place by a MoveInPlaceWithCurve that this component's Update advances. show sorts the global
 * players by score and applies the same win rule as the bar message, but only to individual
 * scores. A leader at or above the target hides the message when ahead by two or more; otherwise
 * the leader-only terms are shown.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class PointsToWinMessage : MonoBehaviour
{
	public MoveInPlaceWithCurve moveInPlaceEverything;

	public DynamicTextAddon upperMessage;

	public DynamicTextAddon counter;

	public DynamicTextAddon bottomMessage;

	public Localize upperMessageNormalTerm;

	public Localize bottomMessageNormalTerm;

	public Localize upperMessageOnlyLeadTerm;

	public Localize bottomMessageOnlyLeadTerm;

	public ScoreBoardScoreLabels controller;

	public int decrementCountdownByXXXPerPlayerInput = 2;

	private bool initialized;

	private int countdownValue;

	private float countdownTimePassedSinceIncrement;

	private List<PlayerData> allPlayers;

	private float standardScreenHeight = 500f;

	private void initialize()
	{
		initialized = true;
	}

	public void show(float delayMessage)
	{
		allPlayers = new List<PlayerData>(GlobalData.getPlayers());
		if (!initialized)
		{
			initialize();
		}
		allPlayers.Sort(new PlayerByScoreComparer());
		// Needs at least two players; after the descending sort, index 0 is the leader.
		int leaderScore = (int)allPlayers[0].Score;
		int runnerUpScore = (int)allPlayers[1].Score;
		int pointsToWinRound = GlobalData.getPointsToWinRound();
		bool tooCloseToCall = false;
		bool leadWins = false;
		if (leaderScore >= pointsToWinRound)
		{
			if (leaderScore > runnerUpScore + 1)
			{
				leadWins = true;
			}
			else
			{
				tooCloseToCall = true;
			}
		}
		if (leadWins)
		{
			hide();
			return;
		}
		if (tooCloseToCall)
		{
			upperMessage.setText(upperMessageOnlyLeadTerm);
			// In the too-close case, the counter shows a fixed 2 in the leader's colour.
			counter.setText(2.ToString(), false);
			counter.setColor(allPlayers[0].Color.Color);
			bottomMessage.setText(bottomMessageOnlyLeadTerm);
		}
		else
		{
			upperMessage.setText(upperMessageNormalTerm);
			// E.g. a target of 10 with the leader on 7 shows 3.
			counter.setText((pointsToWinRound - leaderScore).ToString(), false);
			counter.setColor(allPlayers[0].Color.Color);
			bottomMessage.setText(bottomMessageNormalTerm);
		}
		base.gameObject.SetActive(true);
		moveInPlaceEverything.moveToVisiblePosition(delayMessage);
	}

	public void hide()
	{
		// Deactivating stops this Update, so a running slide pauses until show reactivates the
		// object.
		base.gameObject.SetActive(false);
	}

	private void Update()
	{
		moveInPlaceEverything.CustomUpdate();
	}
}
