// Stands in for Dynamic Text (DynamicText component, namespace DynamicTextForUnity): a text
// renderer that only keeps its text, colour, font and size; it draws nothing.
using UnityEngine;

public class DynamicText : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public Font font;
	public float size = 1f;

	public void SetText(string newText) {
		text = newText;
	}

	/// <summary>Rebuilds the text mesh in the real renderer; nothing to do here.</summary>
	public void Update() {
	}
}

namespace DynamicTextForUnity
{
	internal static class Unused { }
}
