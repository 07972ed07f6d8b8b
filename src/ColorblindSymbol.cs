/*
 * Holds per-symbol rotation, zoom scale and scoreboard offset values set in the inspector.
 */
using UnityEngine;

public class ColorblindSymbol : MonoBehaviour
{
    public float alwaysRotateByXdegrees;

    public Vector3 zoomOnPlayerIfPressedOrCollided = Vector3.one;
    public Vector3 offsetForScoreBoard = Vector3.zero;
}
