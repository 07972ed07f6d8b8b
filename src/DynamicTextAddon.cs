using UnityEngine;
using I2.Loc;

/// <summary>
/// Helper beside a DynamicText: sets text, colour and font, and snaps the text to whole pixels.
/// </summary>
public class DynamicTextAddon : MonoBehaviour {

	public DynamicText text;

	private DynamicText Text {
		get {
			if (text == null){
				text = GetComponent<DynamicText>();
			}
			return text;
		}
	}

	/// <summary>
	/// isTranslation marks text in the current language, as opposed to digits; right-to-left
	/// shaping would apply only to it, and no such language is shipped.
	/// </summary>
	public void setText(string newText, bool isTranslation){
		Text.SetText(newText);
	}

	public void setText(Localize term){
		setText(LocalizationManager.GetTermTranslation(term.Term), true);
	}

	public void setColor(Color32 color){
		Text.color = color;
	}

	public Font GetFont(){
		return Text.font;
	}

	public void SetFont(Font font){
		Text.font = font;
	}

	/// <summary>
	/// Rounds the world position to the pixel grid; the screen height spans 500 world units.
	/// </summary>
	public void updatePixelSnap(){
		float pixelPerWorldUnit = ScreenSimulator.GetScreenHeight() / 500f;
		Vector3 p = transform.position;
		transform.position = new Vector3(Mathf.Round(p.x * pixelPerWorldUnit) / pixelPerWorldUnit, Mathf.Round(p.y * pixelPerWorldUnit) / pixelPerWorldUnit, p.z);
	}
}
