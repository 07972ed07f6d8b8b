using UnityEngine;

/// <summary>
/// Keeps the best practice score per player count, map and menu part in the settings store, so it
/// survives a restart.
/// </summary>
public class PracticeScorePersistanceManager : MonoBehaviour {

	private static PracticeScorePersistanceManager instance;

	public static PracticeScorePersistanceManager Instance {
		get { return instance; }
	}

	public void CustomStart(){
		instance = this;
	}

	/// <summary>
	/// playerCountIndex is the number of players minus one. Answers -1 while nothing is stored.
	/// </summary>
	public int getScore(int playerCountIndex, string mapIdentifier, MainMenuController.GameModeMenu menuPart){
		string key = GetSaveKey(playerCountIndex, mapIdentifier, menuPart);
		if (!PlayerPrefsWrapper.HasKey(key)){
			return -1;
		}
		return PlayerPrefsWrapper.GetInt(key);
	}

	/// <summary>
	/// Only a better score replaces the stored one. saveNow writes the store at once; otherwise the
	/// next save during a menu transition writes it.
	/// </summary>
	public void updateScore(int playerCountIndex, string mapIdentifier, int score, MainMenuController.GameModeMenu menuPart, bool saveNow){
		if (score <= getScore(playerCountIndex, mapIdentifier, menuPart)){
			return;
		}
		PlayerPrefsWrapper.SetInt(GetSaveKey(playerCountIndex, mapIdentifier, menuPart), score);
		if (saveNow){
			PlayerPrefsWrapper.Save();
		}
	}

	private static string GetSaveKey(int playerCountIndex, string mapIdentifier, MainMenuController.GameModeMenu menuPart){
		return "PracticeScore_" + menuPart + "_" + mapIdentifier + "_" + playerCountIndex;
	}
}
