using UnityEngine;

/// <summary>
/// The left or right arrow of an OptionCircler or of the MapPresenter. It is coloured while its
/// owner has focus, jumps out when activated and slides back along splineReturnCurve. A press on
/// it steps its owner.
/// </summary>
public class OptionCirclerButon : MonoBehaviour {

	public static AnimationCurve splineReturnCurve;

	public OptionCircler optionCircler;
	public MapPresenter mapPresenter;
	public bool isLeftButton;
	public RageSpline spline;
	public Color32 normalColor = new Color32(255, 255, 255, 255);
	public Color32 focusColor = new Color32(35, 127, 154, 255);
	public Vector3 activationOffset = new Vector3(8f, 0f, 0f);
	public float returnDuration = 0.3f;

	private Vector3 standardPosition;
	private bool returning;
	private float returnTimePassed;

	public void CustomStart(){
		standardPosition = transform.localPosition;
		looseFocus();
	}

	public void getFocus(){
		SetColor(focusColor);
	}

	public void looseFocus(){
		SetColor(normalColor);
	}

	private void SetColor(Color32 color){
		if (spline != null){
			spline.SetFillColor1(color);
			spline.RefreshMesh();
		}
	}

	/// <summary>
	/// The left arrow jumps left and the right one right.
	/// </summary>
	public void Activated(){
		Vector3 offset = isLeftButton ? -activationOffset : activationOffset;
		transform.localPosition = standardPosition + offset;
		returnTimePassed = 0f;
		returning = true;
	}

	void Update(){
		if (returning){
			// Unscaled, so the arrows also move back while a game is paused.
			returnTimePassed += Time.unscaledDeltaTime;
			Vector3 offset = isLeftButton ? -activationOffset : activationOffset;
			transform.localPosition = Vector3.Lerp(standardPosition + offset, standardPosition, splineReturnCurve.Evaluate(returnTimePassed / returnDuration));
			if (returnTimePassed >= returnDuration){
				transform.localPosition = standardPosition;
				returning = false;
			}
		}
	}

	public void OnPress(bool isPressed){
		if (!isPressed){
			return;
		}
		if (optionCircler != null){
			optionCircler.ButtonPressed(isLeftButton);
		} else if (mapPresenter != null){
			mapPresenter.ButtonPressed(isLeftButton);
		}
	}

	public void OnHover(bool isOver){
		if (optionCircler != null){
			optionCircler.OnHover(isOver);
		} else if (mapPresenter != null){
			mapPresenter.OnHover(isOver);
		}
	}
}
