/*
 * Logs, at error level, the finger ID and screen position of each touch that begins this frame.
 * Touches that move, rest or end are not logged.
 */
using UnityEngine;

public class FingerDownLogger : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; ++i)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.phase == TouchPhase.Began)
                {
                    Debug.LogError("ID " + touch.fingerId + " X " + touch.position.x + " Y " + touch.position.y);
                }
            }
        }
	}
}
