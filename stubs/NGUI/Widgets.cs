// Stands in for NGUI's UILabel, UIAnchor and UIStretch: they only hold data here; nothing is laid
// out or drawn.
using UnityEngine;

public class UILabel : MonoBehaviour
{
}

public class UIAnchor : MonoBehaviour
{
	public void Awake() {
	}

	public void Start() {
	}
}

public class UIStretch : MonoBehaviour
{
	public Vector2 relativeSize = Vector2.one;
}
