/*
 * Builds and animates the end-of-game banner: a winner line on a coloured background plus a second
 * line, for team wins, versus wins, the end of the tutorial or a practice score. One of the
 * setWinner, setTutorialFinalText or setPracticeScore methods fills in the texts, colour, fonts
 * and record flags and picks a FinalAnimationType. BecomeVisible then starts the winner rotation
 * and, once its duration has passed, the bonus slide. When the bonus slide stops, appeared tells
 * the controller and spawns blasts for that animation type.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class ScoreBoardFinalMessage : MonoBehaviour
{
	public enum FinalAnimationType
	{
		PracticeRecord,
		PracticeNoRecord,
		VersusEnd,
		TeamEnd
	}

	public ScoreBoardScoreLabels controller;

	public DynamicText winnerName;

	public RageSpline winnerBackground;

	public DynamicText secondLine;

	/// <summary>
	/// Fonts read once from the text components, so per-language fonts are always derived from
	/// these originals.
	/// </summary>
	private Font originalFontWinnerLine;

	private Font originalFontSecondLine;

	public bool useItalicForNonstandardFonts;

	public bool useBoldForNonstandardFonts;

	private bool fontsinitialized;

	public RotateInPlaceWithCurve winnerParent;

	public MoveInPlaceWithCurve bonusMessageParent;

	private bool initialized;

	/// <summary>
	/// Record flags set by the fill methods and passed on to the rotation's sound and to
	/// AudioManager.
	/// </summary>
	private bool newRecord;

	private bool nearlyNewRecord;

	public BlastSpawnHandler blastSpawnHandler;

	private FinalAnimationType finalAnimationType;

	public Localize team1Name;

	public Localize team2Name;

	public List<Localize> teamWinnerMessages;

	public List<Localize> versusWinnerMessages;

	public Localize practiceScoreMessageSinglePlayer;

	public Localize practiceScoreMessageSinglePlayerSinglePoint;

	public Localize practiceScoreMessageMultiPlayer;

	public Localize practiceScoreMessageMultiPlayerSinglePoint;

	public Localize practiceOnlyOneMoreForTheRecord;

	public Localize practiceNoRecordSinglePlayer;

	public Localize practiceNoRecordMultiPlayer;

	public Localize practiceNewRecord;

	public Localize tutorialWellDone;

	public Localize tutorialTimeToPlay;

	public Localize tutorialSkipCountdown;

	private Vector3 visiblePosition;

	private Vector3 invisiblePosition;

	/// <summary>
	/// Call this after one of the fill methods, since it passes on the record flags they set. The
	/// bonus slide's delay adds the rotation's duration so that the slide starts as the rotation
	/// ends; e.g. a delay of 1 with a duration of 0.5 gives 1.5.
	/// </summary>
	public void BecomeVisible(float delay)
	{
		initialize();
		base.transform.localPosition = visiblePosition;
		winnerParent.rotateToVisibility(delay, nearlyNewRecord, newRecord);
		bonusMessageParent.moveToVisiblePosition(delay + winnerParent.appearingDuration);
	}

	/// <summary>
	/// The initialized guard subscribes appeared to the stop event only once. The position at the
	/// first call becomes the visible position, and the hidden position keeps y and z but moves x
	/// far away.
	/// </summary>
	private void initialize()
	{
		if (!initialized)
		{
			base.gameObject.SetActive(true);
			bonusMessageParent.MovementStoppedEventHandler += appeared;
			visiblePosition = base.transform.localPosition;
			invisiblePosition = new Vector3(20000f, visiblePosition.y, visiblePosition.z);
			initialized = true;
		}
	}

	private void InitializeFonts()
	{
		if (!fontsinitialized)
		{
			originalFontWinnerLine = winnerName.font;
			originalFontSecondLine = secondLine.font;
			fontsinitialized = true;
		}
	}

	/// <summary>
	/// Runs whenever the bonus slide finishes appearing or disappearing, since both of those raise
	/// the stop event.
	/// </summary>
	public void appeared()
	{
		controller.finalMessageAppeared(finalAnimationType);
		blastSpawnHandler.SpawnRandomBlastsForEndAnimation(finalAnimationType);
	}

	public void setWinner(TeamInGame winnerTeam)
	{
		InitializeFonts();
		newRecord = false;
		nearlyNewRecord = false;
		// The team label is the translated team prefix and the translated team colour name, joined
		// by a space.
		string text = LocalizationManager.GetTermTranslation(GlobalVariablesSetter.GetInstance().GeneralTeamNamePrefix.Term) + " " + LocalizationManager.GetTermTranslation(winnerTeam.TeamColor.GetTranslationTerm());
		winnerName.SetText(text);
		// The background uses the team's colorblind-alternative colour.
		winnerBackground.fillColor1 = GlobalColors.GetColorblindTeamAlternativeColor(winnerTeam.TeamColor).Color;
		winnerBackground.RefreshMesh(false, false, false);
		// Random.Range with int bounds excludes the upper bound, so every message index can be
		// chosen; the list must not be empty.
		Localize localize = teamWinnerMessages[Random.Range(0, teamWinnerMessages.Count)];
		secondLine.SetText(LocalizationManager.GetTermTranslation(localize.Term));
		secondLine.color = GlobalColors.Black.Color;
		winnerName.font = FontHelper.GetFontForCurrentLanguage(originalFontWinnerLine, useBoldForNonstandardFonts, useItalicForNonstandardFonts);
		secondLine.font = FontHelper.GetFontForCurrentLanguage(originalFontSecondLine, useBoldForNonstandardFonts, useItalicForNonstandardFonts);
		// Both flags are false here, since they were just reset.
		AudioManager.Instance.GameWinnerDecided(nearlyNewRecord, newRecord);
		finalAnimationType = FinalAnimationType.TeamEnd;
	}

	/// <summary>
	/// Works like the team version, but uses the player's colour name and colour and picks from the
	/// versus messages.
	/// </summary>
	public void setWinner(PlayerData winnerPlayer)
	{
		InitializeFonts();
		newRecord = false;
		nearlyNewRecord = false;
		winnerName.SetText(winnerPlayer.Color.getName());
		winnerBackground.fillColor1 = winnerPlayer.Color.Color;
		winnerBackground.RefreshMesh(false, false, false);
		Localize localize = versusWinnerMessages[Random.Range(0, versusWinnerMessages.Count)];
		secondLine.SetText(LocalizationManager.GetTermTranslation(localize.Term));
		secondLine.color = GlobalColors.Black.Color;
		winnerName.font = FontHelper.GetFontForCurrentLanguage(originalFontWinnerLine, useBoldForNonstandardFonts, useItalicForNonstandardFonts);
		secondLine.font = FontHelper.GetFontForCurrentLanguage(originalFontSecondLine, useBoldForNonstandardFonts, useItalicForNonstandardFonts);
		AudioManager.Instance.GameWinnerDecided(nearlyNewRecord, newRecord);
		finalAnimationType = FinalAnimationType.VersusEnd;
	}

	/// <summary>
	/// Each frame, the bonus slide updates before the winner rotation.
	/// </summary>
	private void Update()
	{
		bonusMessageParent.CustomUpdate();
		winnerParent.CustomUpdate();
	}

	/// <summary>
	/// Moves the banner off screen and resets both animations, with no animation and no stop event.
	/// </summary>
	public void hide()
	{
		initialize();
		base.transform.localPosition = invisiblePosition;
		winnerParent.Hide();
		bonusMessageParent.Hide();
	}

	/// <summary>
	/// The tutorial end reuses the TeamEnd animation type and a random player's colour, and does
	/// not call AudioManager.
	/// </summary>
	public void setTutorialFinalText()
	{
		InitializeFonts();
		newRecord = false;
		nearlyNewRecord = false;
		winnerName.SetText(LocalizationManager.GetTermTranslation(tutorialWellDone.Term) + "   " + LocalizationManager.GetTermTranslation(tutorialTimeToPlay.Term));
		secondLine.SetText(LocalizationManager.GetTermTranslation(tutorialSkipCountdown.Term));
		winnerBackground.fillColor1 = GlobalData.getPlayers()[Random.Range(0, GlobalData.getPlayers().Count)].Color.Color;
		winnerBackground.RefreshMesh(false, false, false);
		secondLine.color = GlobalColors.Black.Color;
		winnerName.font = FontHelper.GetFontForCurrentLanguage(originalFontWinnerLine, useBoldForNonstandardFonts, useItalicForNonstandardFonts);
		secondLine.font = FontHelper.GetFontForCurrentLanguage(originalFontSecondLine, useBoldForNonstandardFonts, useItalicForNonstandardFonts);
		finalAnimationType = FinalAnimationType.TeamEnd;
	}

	/// <summary>
	/// Chooses a singular or counted message from the player count and score, then compares against
	/// the old record: an equal score marks a near record, a higher one switches to PracticeRecord,
	/// and a lower one shows the old record instead.
	/// </summary>
	internal void setPracticeScore(int practiceScore, int oldRecord, PlayerData bestPlayer)
	{
		InitializeFonts();
		finalAnimationType = FinalAnimationType.PracticeNoRecord;
		newRecord = false;
		nearlyNewRecord = false;
		string text;
		if (GlobalData.getCurrentNumberOfPlayers() > 1)
		{
			if (practiceScore != 1)
			{
				text = LocalizationManager.GetTermTranslation(practiceScoreMessageMultiPlayer.Term);
				// The score replaces XXX and also a second literal token in the translated text.
				text = text.Replace("XXX", practiceScore.ToString());
				text = text.Replace("ﻲﻴﻴﻴﻴﻴﻴﻴﻴﻴﻴﻴﻴﻴﻳ", practiceScore.ToString());
			}
			else
			{
				text = LocalizationManager.GetTermTranslation(practiceScoreMessageMultiPlayerSinglePoint.Term);
			}
		}
		else if (practiceScore != 1)
		{
			text = LocalizationManager.GetTermTranslation(practiceScoreMessageSinglePlayer.Term);
			text = text.Replace("XXX", practiceScore.ToString());
			text = text.Replace("ﻲﻴﻴﻴﻴﻴﻴﻴﻴﻴﻴﻴﻴﻴﻳ", practiceScore.ToString());
		}
		else
		{
			text = LocalizationManager.GetTermTranslation(practiceScoreMessageSinglePlayerSinglePoint.Term);
		}
		winnerName.SetText(text);
		// The background takes a random player's colour when training ends on the first death,
		// when nobody died this round, or in the rain and goal practice modes; otherwise it takes
		// the colour of the last player to die.
		if (UniversalGameController.endTrainingAfterFirstDeath || UniversalGameController.LastPlayerToDieThisRound == null || GlobalData.GameMode == GameMode.RainPractice || GlobalData.GameMode == GameMode.GoalPractice)
		{
			winnerBackground.fillColor1 = GlobalData.getPlayers()[Random.Range(0, GlobalData.getPlayers().Count)].Color.Color;
		}
		else
		{
			winnerBackground.fillColor1 = UniversalGameController.LastPlayerToDieThisRound.color;
		}
		winnerBackground.RefreshMesh(false, false, false);
		// E.g. with an old record of 5: a score of 5 sets nearlyNewRecord, 6 sets newRecord, and 4
		// shows the no-record text with 5 filled in.
		if (practiceScore == oldRecord)
		{
			secondLine.SetText(LocalizationManager.GetTermTranslation(practiceOnlyOneMoreForTheRecord.Term));
			nearlyNewRecord = true;
		}
		else if (practiceScore > oldRecord)
		{
			finalAnimationType = FinalAnimationType.PracticeRecord;
			secondLine.SetText(LocalizationManager.GetTermTranslation(practiceNewRecord.Term));
			newRecord = true;
		}
		else
		{
			if (GlobalData.getCurrentNumberOfPlayers() > 1)
			{
				text = LocalizationManager.GetTermTranslation(practiceNoRecordMultiPlayer.Term);
			}
			else
			{
				text = LocalizationManager.GetTermTranslation(practiceNoRecordSinglePlayer.Term);
			}
			text = text.Replace("XXX", oldRecord.ToString());
			text = text.Replace("ﻲﻴﻴﻴﻴﻴﻴﻴﻴﻴﻴﻴﻴﻴﻳ", oldRecord.ToString());
			secondLine.SetText(text);
		}
		secondLine.color = GlobalColors.Black.Color;
		winnerName.font = FontHelper.GetFontForCurrentLanguage(originalFontWinnerLine, useBoldForNonstandardFonts, useItalicForNonstandardFonts);
		secondLine.font = FontHelper.GetFontForCurrentLanguage(originalFontSecondLine, useBoldForNonstandardFonts, useItalicForNonstandardFonts);
		AudioManager.Instance.GameWinnerDecided(nearlyNewRecord, newRecord);
	}
}
