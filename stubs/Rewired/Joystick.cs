// Stands in for Rewired.Joystick: a device whose buttons and axes, by action id, only the host or
// a test sets, between frames like the engine's Input. A button set down after frame N counts as
// "down" in frame N + 1 only (by UnityEngine.Time.frameCount), and as held until it is released.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public class Joystick
	{
		public readonly string name;
		private readonly Dictionary<int, int> downAfterFrame = new Dictionary<int, int>();
		private readonly Dictionary<int, float> axes = new Dictionary<int, float>();

		public Joystick(string name) {
			this.name = name;
		}

		/// <summary>Host or test only: presses (from the next frame on) or releases the action's button.</summary>
		public void SetButton(int actionId, bool pressed) {
			if (!pressed) {
				downAfterFrame.Remove(actionId);
			} else if (!downAfterFrame.ContainsKey(actionId)) {
				downAfterFrame[actionId] = Time.frameCount;
			}
		}

		/// <summary>Host or test only: sets what the action's axis reads (-1 to 1).</summary>
		public void SetAxis(int actionId, float value) {
			axes[actionId] = value;
		}

		public bool GetButton(int actionId) {
			return downAfterFrame.ContainsKey(actionId);
		}

		public bool GetButtonDown(int actionId) {
			int frame;
			return downAfterFrame.TryGetValue(actionId, out frame) && frame + 1 == Time.frameCount;
		}

		public float GetAxis(int actionId) {
			float value;
			return axes.TryGetValue(actionId, out value) ? value : 0f;
		}
	}
}
