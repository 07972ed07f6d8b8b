/*
 * Stores a pitch value and a flag for whether to apply it.
 */
using UnityEngine;

public class JumpToMusicPosition : MonoBehaviour
{
    public float pitch;
    public bool modifyPitch;

    private void OnValidate()
    {
    }
}
