/*
 * A component exposing one inspector integer for vertex density, without behaviour.
 */
using UnityEngine;

public class RagesplineVertexDensitySetter : MonoBehaviour {

    public int vertexDensity;
}
