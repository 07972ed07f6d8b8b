using Rewired;
using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;
using System.Xml.Serialization;
using DynamicTextForUnity;

public class DeletePlayerPrefsOnStart : MonoBehaviour {
	// Start is called before the first frame update
	void Start () {
		// Clears every stored value in the active back end and writes the empty state right away.
		PlayerPrefsWrapper.DeleteAll ();
		PlayerPrefsWrapper.Save ();
	}
}
