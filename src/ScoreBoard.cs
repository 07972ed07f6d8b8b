/*
 * A thin facade that forwards scoreboard commands to a ScoreBoardScoreLabels instance and switches
 * two cameras on or off along with them. Each call that shows something enables both cameras, and
 * Hide disables both after hiding the labels.
 */
using UnityEngine;

public class ScoreBoard : MonoBehaviour
{
	public ScoreBoardScoreLabels labelParent;

	public Camera cameranormal;

	public Camera cameraNotText;

	public void newGame()
	{
		labelParent.initializeForNewGame();
		cameranormal.gameObject.SetActive(true);
		cameraNotText.gameObject.SetActive(true);
	}

	public void updateScores(bool duringGameStart, bool gameFinished, PlayerData gameWinner, TeamInGame teamWinner, int practiceScore, int oldRecord)
	{
		labelParent.updateScores(duringGameStart, gameFinished, gameWinner, teamWinner, practiceScore, oldRecord);
		cameranormal.gameObject.SetActive(true);
		cameraNotText.gameObject.SetActive(true);
	}

	/// <summary>
	/// Activates this object and both cameras while the label board itself stays hidden.
	/// </summary>
	public void ActivateWithoutScoreBoard()
	{
		labelParent.HideScoreBoard();
		base.gameObject.SetActive(true);
		cameranormal.gameObject.SetActive(true);
		cameraNotText.gameObject.SetActive(true);
	}

	public void Hide()
	{
		labelParent.HideScoreBoard();
		cameranormal.gameObject.SetActive(false);
		cameraNotText.gameObject.SetActive(false);
	}

	/// <summary>
	/// Only forwards the call; both cameras keep their current state.
	/// </summary>
	internal void updateScoreLabelsWithoutShowingScoreboard()
	{
		labelParent.updateScoreLabelsWithoutShowingScoreboard();
	}
}
