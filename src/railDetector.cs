/*
 * Forwards trigger enter and exit events for this collider to the assigned PlayerBody's custom
 * handlers.
 */
using UnityEngine;

public class railDetector : MonoBehaviour {

    public PlayerBody parentScript;

    void OnTriggerEnter(Collider other)
    {
        parentScript.CustomOnTriggerEnter(other);
    }

    void OnTriggerExit(Collider other)
    {
        parentScript.CustomOnTriggerExit(other);
    }
	
}
