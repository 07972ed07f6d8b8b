/*
 * Shows a localized banner saying how many points the leader still needs to win the round, or that
 * the result is too close to call, and hides it once the lead has already won. show reads the
 * global player list, or the team scores in team modes, decides which case applies, and fills in
 * the text and font. It then starts a RotateInPlaceWithCurve animation, which this component
 * drives from its own Update.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class PointsToWinBarMessage : MonoBehaviour
{
	public RotateInPlaceWithCurve rotateInPlaceEverything;

	public DynamicTextAddon message;

	public Localize normalMessageTerm;

	public Localize onlyOneLeftTerm;

	public Localize tooCloseTooCallMessageTerm;

	public ScoreBoardScoreLabels controller;

	private bool initialized;

	private List<PlayerData> allPlayers;

	private float standardScreenHeight = 500f;

	/// <summary>
	/// Font read from the text at the first show, kept so the language-specific font is always
	/// derived from it rather than from a font swapped in earlier.
	/// </summary>
	private Font originalFont;

	public bool useItalicForNonstandardFonts;

	public bool useBoldForNonstandardFonts;

	private void initialize()
	{
		originalFont = message.GetFont();
		initialized = true;
	}

	public void show(float delayMessage, float yPosition)
	{
		base.transform.localPosition = new Vector3(0f, yPosition, 3f);
		allPlayers = new List<PlayerData>(GlobalData.getPlayers());
		if (!initialized)
		{
			initialize();
		}
		// After the descending sort, index 0 is the leader and index 1 the runner-up, so at least
		// two players are needed.
		allPlayers.Sort(new PlayerByScoreComparer());
		int leaderScore = (int)allPlayers[0].Score;
		int runnerUpScore = (int)allPlayers[1].Score;
		// In the two team modes, the team scores replace the individual ones.
		if (GlobalData.GameMode == GameMode.ArenaTeamPlay || GlobalData.GameMode == GameMode.TrailsTeamPlay)
		{
			if (GlobalData.Team1.Score >= GlobalData.Team2.Score)
			{
				leaderScore = (int)GlobalData.Team1.Score;
				runnerUpScore = (int)GlobalData.Team2.Score;
			}
			else
			{
				leaderScore = (int)GlobalData.Team2.Score;
				runnerUpScore = (int)GlobalData.Team1.Score;
			}
		}
		int pointsToWinRound = GlobalData.getPointsToWinRound();
		bool tooCloseToCall = false;
		bool leadWins = false;
		// A leader at or over the target wins only with a lead of two or more; e.g. with a target
		// of 10, scores of 11 and 10 are too close to call, while 12 and 10 is a win. Both sides
		// sitting one short of the target also counts as too close.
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
		else if (leaderScore == pointsToWinRound - 1 && runnerUpScore == pointsToWinRound - 1)
		{
			tooCloseToCall = true;
		}
		if (leadWins)
		{
			hide();
			return;
		}
		if (tooCloseToCall)
		{
			string translation = LocalizationManager.GetTermTranslation(tooCloseTooCallMessageTerm.Term);
			message.setText(translation, true);
		}
		else
		{
			// pointsLeft is at least 1 here, because a leader at or over the target has already
			// returned or taken the too-close branch.
			int pointsLeft = pointsToWinRound - leaderScore;
			string translation;
			if (pointsLeft == 1)
			{
				translation = LocalizationManager.GetTermTranslation(onlyOneLeftTerm.Term);
			}
			else
			{
				translation = LocalizationManager.GetTermTranslation(normalMessageTerm.Term);
				// The count replaces the literal XXX and also a second literal token in the
				// translated text.
				translation = translation.Replace("XXX", (pointsToWinRound - leaderScore).ToString());
				translation = translation.Replace("ﻲﻴﻴﻴﻴﻴﻴﻴﻴﻴﻴﻴﻴﻴﻳ", (pointsToWinRound - leaderScore).ToString());
			}
			message.setText(translation, true);
		}
		message.SetFont(FontHelper.GetFontForCurrentLanguage(originalFont, useBoldForNonstandardFonts, useItalicForNonstandardFonts));
		base.gameObject.SetActive(true);
		rotateInPlaceEverything.rotateToVisibility(delayMessage, false, false);
	}

	/// <summary>
	/// Hides by moving the banner far off screen rather than deactivating it, so Update keeps
	/// running and keeps driving the rotation component.
	/// </summary>
	public void hide()
	{
		base.transform.localPosition = new Vector3(10000f, 10000f, 10000f);
	}

	private void Update()
	{
		rotateInPlaceEverything.CustomUpdate();
	}
}
