/*
 * A component holding a vertex density and aliasing width, both defaulting to -1.
 */
using UnityEngine;

public class RagesplineChildrenVertexDensityAndAliasingSetter : MonoBehaviour 
{
    public int vertexDensity = -1;
    public float aliasingWidth = -1;
}
