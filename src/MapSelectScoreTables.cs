using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// On map select in Practice, the best score of the presented map for each player count: entry i
/// is for i + 1 players, "-" while none is stored. It follows the presented map.
/// </summary>
public class MapSelectScoreTables : MonoBehaviour {

	public List<DynamicText> scoresPerPlayerCount = new List<DynamicText>();

	private Map shownMap;

	public void prepareForVisibility(){
		shownMap = null;
		UpdateScores();
	}

	void Update(){
		UpdateScores();
	}

	private void UpdateScores(){
		Map current = MapManager.Instance.mapPresenter_getCurrentMap();
		if (current == null || current == shownMap){
			return;
		}
		shownMap = current;
		for (int i = 0; i < scoresPerPlayerCount.Count; i++){
			int score = PracticeScorePersistanceManager.Instance.getScore(i, current.nameIdentifier, MainMenuController.Instance.GameModeMenuPart);
			scoresPerPlayerCount[i].SetText(score < 0 ? "-" : score.ToString());
		}
	}
}
