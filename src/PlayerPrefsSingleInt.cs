/// <summary>
/// One int setting. A missing key gets the default written and saved during construction; the bool
/// of the setters says whether to save right away.
/// </summary>
public class PlayerPrefsSingleInt {

	private int singleInt;
	private string key;
	public PlayerPrefsSingleInt(string key, int valueIfNotYetSaved) {
		this.key = key;
		if (PlayerPrefsWrapper.HasKey (key)) {
			singleInt = PlayerPrefsWrapper.GetInt (key);
		} else {
			SetValue (valueIfNotYetSaved, true);
		}
	}

	public int GetValue() {
		return singleInt;
	}

	public void SetValue(int newValue, bool saveNow) {
		singleInt = newValue;
		PlayerPrefsWrapper.SetInt (key, singleInt);
		if (saveNow) {
			PlayerPrefsWrapper.Save ();
		}
	}

	public void IncreaseByOne(bool saveNow) {
		SetValue (singleInt + 1, saveNow);
	}
}
