using UnityEngine;

/// <summary>
/// Fades a DynamicText in and out through its alpha, in unscaled time. FadeIN and FadeOUT may be
/// called every frame: a fade already heading the same way keeps going. A text faded out is
/// switched off.
/// </summary>
public class FadeDynamicText : MonoBehaviour {

	public DynamicText text;

	private float alpha;
	private float targetAlpha;
	private float fadeDuration;

	public void FadeIN(float duration){
		if (!gameObject.activeSelf){
			alpha = 0f;
			gameObject.SetActive(true);
		}
		StartFade(1f, duration);
	}

	public void FadeOUT(float duration){
		if (gameObject.activeSelf){
			StartFade(0f, duration);
		}
	}

	public void appearImmediatelyAndFadeOUT(float duration){
		appearImmediatelyAndStay();
		StartFade(0f, duration);
	}

	public void appearImmediatelyAndStay(){
		gameObject.SetActive(true);
		alpha = 1f;
		targetAlpha = 1f;
		ApplyAlpha();
	}

	public void disappearImmediately(){
		alpha = 0f;
		targetAlpha = 0f;
		ApplyAlpha();
		gameObject.SetActive(false);
	}

	private void StartFade(float target, float duration){
		targetAlpha = target;
		fadeDuration = duration;
	}

	void Update(){
		if (alpha != targetAlpha){
			float step = fadeDuration > 0f ? Time.unscaledDeltaTime / fadeDuration : 1f;
			alpha = Mathf.MoveTowards(alpha, targetAlpha, step);
			ApplyAlpha();
			if (alpha == 0f){
				gameObject.SetActive(false);
			}
		}
	}

	private void ApplyAlpha(){
		Color color = text.color;
		color.a = alpha;
		text.color = color;
	}
}
