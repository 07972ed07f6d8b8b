/*
 * Inspector entry mapping one SFXEventType to a clip and volume; AudioManager groups these entries
 * by type.
 */
using UnityEngine;

public class SFXEvent : MonoBehaviour
{
    public SFXEventType triggerEvent;
    public AudioClip audioClip;
    public bool useThisEvent = true;
    public float volume = 0.5f;
}
