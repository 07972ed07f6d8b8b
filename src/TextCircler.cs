using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A hint made of several lines shown one after another, each for secondsPerText of unscaled time,
/// starting again after the last.
/// </summary>
public class TextCircler : MonoBehaviour {

	public List<GameObject> texts = new List<GameObject>();
	public float secondsPerText = 3f;

	private bool inUse;
	private int currentIndex;
	private float timeShown;

	/// <summary>
	/// keepCurrentText continues with the line shown last instead of the first one.
	/// </summary>
	public void Show(bool keepCurrentText){
		if (!keepCurrentText){
			currentIndex = 0;
		}
		inUse = true;
		timeShown = 0f;
		gameObject.SetActive(true);
		ShowOnly(currentIndex);
	}

	public void Hide(){
		inUse = false;
		gameObject.SetActive(false);
	}

	public bool IsInUse(){
		return inUse;
	}

	void Update(){
		if (inUse && texts.Count > 1){
			timeShown += Time.unscaledDeltaTime;
			if (timeShown >= secondsPerText){
				timeShown = 0f;
				currentIndex = (currentIndex + 1) % texts.Count;
				ShowOnly(currentIndex);
			}
		}
	}

	private void ShowOnly(int index){
		for (int i = 0; i < texts.Count; i++){
			texts[i].SetActive(i == index);
		}
	}
}
