using UnityEngine;

/// <summary>
/// Empty MonoBehaviour; both Unity callbacks have no body.
/// </summary>
public class NewBehaviourScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
