/*
 * Sets up save data at startup, then loads the scene at build index 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadIntroScene : MonoBehaviour {
	public NXSaveDataHandler saveDataHandler;
	// Use this for initialization
	void Start () {
		saveDataHandler.Setup();
		SceneManager.LoadScene(1);
	
	}
	
}
