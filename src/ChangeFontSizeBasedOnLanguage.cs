using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

/// <summary>
/// Gives a DynamicText another size in languages whose words run longer. languages and sizes go in
/// pairs; any other language uses normalSize.
/// </summary>
public class ChangeFontSizeBasedOnLanguage : MonoBehaviour {

	public DynamicText text;
	public float normalSize = 29f;
	public List<string> languages = new List<string>();
	public List<float> sizes = new List<float>();

	public void UpdateFromScript(){
		int index = languages.IndexOf(LocalizationManager.CurrentLanguage);
		text.size = index >= 0 ? sizes[index] : normalSize;
	}
}
