// Stands in for NGUI's UICamera: each frame sends OnKey(KeyCode) to selectedObject for every key
// pressed that frame, and OnHover/OnPress/OnClick to the object whose collider lies under the mouse
// or a touch, found through the orthographic projection of the camera on the same object.
// currentTouchID is the finger id of a touch, or -1/-2/-3 for the left/right/middle mouse button.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static GameObject selectedObject;
	public static int currentTouchID = -1;

	private static readonly List<UICamera> enabledCameras = new List<UICamera>();
	private static int lastHandledFrame = -1;
	private static GameObject hovered;
	private static readonly GameObject[] mousePressed = new GameObject[3];
	private static readonly Dictionary<int, GameObject> touchPressed = new Dictionary<int, GameObject>();

	static UICamera() {
		Engine.Resetting += () => {
			selectedObject = null;
			currentTouchID = -1;
			enabledCameras.Clear();
			lastHandledFrame = -1;
			hovered = null;
			System.Array.Clear(mousePressed, 0, mousePressed.Length);
			touchPressed.Clear();
		};
	}

	void OnEnable() {
		enabledCameras.Add(this);
	}

	void OnDisable() {
		enabledCameras.Remove(this);
	}

	// The first UICamera updated in a frame handles the events for all of them.
	void Update() {
		if (lastHandledFrame == Time.frameCount) {
			return;
		}
		lastHandledFrame = Time.frameCount;
		SendKeys();
		SendMouse();
		SendTouches();
	}

	private static void SendKeys() {
		foreach (KeyCode key in Input.PressedThisFrame()) {
			if (selectedObject != null) {
				selectedObject.SendMessage("OnKey", key, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	private static void SendMouse() {
		GameObject over = ObjectUnder(Input.mousePosition);
		if (over != hovered) {
			currentTouchID = -1;
			Send(hovered, "OnHover", false);
			Send(over, "OnHover", true);
			hovered = over;
		}
		for (int button = 0; button < 3; button++) {
			if (Input.GetMouseButtonDown(button)) {
				currentTouchID = -1 - button;
				mousePressed[button] = over;
				Send(over, "OnPress", true);
			}
			if (Input.GetMouseButtonUp(button) && mousePressed[button] != null) {
				currentTouchID = -1 - button;
				GameObject pressed = mousePressed[button];
				mousePressed[button] = null;
				Send(pressed, "OnPress", false);
				if (pressed == over) {
					Send(pressed, "OnClick", null);
				}
			}
		}
	}

	private static void SendTouches() {
		for (int i = 0; i < Input.touchCount; i++) {
			Touch touch = Input.GetTouch(i);
			currentTouchID = touch.fingerId;
			if (touch.phase == TouchPhase.Began) {
				GameObject under = ObjectUnder(touch.position);
				touchPressed[touch.fingerId] = under;
				Send(under, "OnPress", true);
			} else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				GameObject pressed;
				if (touchPressed.TryGetValue(touch.fingerId, out pressed)) {
					touchPressed.Remove(touch.fingerId);
					Send(pressed, "OnPress", false);
					if (pressed != null && pressed == ObjectUnder(touch.position)) {
						Send(pressed, "OnClick", null);
					}
				}
			}
		}
	}

	private static void Send(GameObject target, string message, object value) {
		if (target == null) {
			return;
		}
		if (value == null) {
			target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		} else {
			target.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// The collider under the screen point as each enabled camera finds it (Camera.ColliderUnder); the
	/// cameras are asked in the order they were enabled.
	/// </summary>
	private static GameObject ObjectUnder(Vector3 screenPoint) {
		foreach (UICamera uiCamera in enabledCameras) {
			Camera cam = uiCamera.GetComponent<Camera>();
			if (cam == null || !cam.enabled) {
				continue;
			}
			Collider best = cam.ColliderUnder(screenPoint);
			if (best != null) {
				return best.gameObject;
			}
		}
		return null;
	}
}
