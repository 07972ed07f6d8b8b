// Stands in for Rewired.Player: answers button and axis queries by action id from the state of
// the joysticks assigned to it.
using System.Collections.Generic;

namespace Rewired
{
	public class Player
	{
		public readonly int id;
		public readonly ControllerHelper controllers = new ControllerHelper();

		public Player(int id) {
			this.id = id;
		}

		/// <summary>True only on the frame on which a joystick of this player pressed the action's button.</summary>
		public bool GetButtonDown(int actionId) {
			foreach (Joystick joystick in controllers.Joysticks) {
				if (joystick.GetButtonDown(actionId)) {
					return true;
				}
			}
			return false;
		}

		public bool GetButton(int actionId) {
			foreach (Joystick joystick in controllers.Joysticks) {
				if (joystick.GetButton(actionId)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>The reading farthest from zero among this player's joysticks.</summary>
		public float GetAxis(int actionId) {
			float value = 0f;
			foreach (Joystick joystick in controllers.Joysticks) {
				float reading = joystick.GetAxis(actionId);
				if (System.Math.Abs(reading) > System.Math.Abs(value)) {
					value = reading;
				}
			}
			return value;
		}

		public class ControllerHelper
		{
			private readonly List<Joystick> joysticks = new List<Joystick>();

			public int joystickCount { get { return joysticks.Count; } }

			public IList<Joystick> Joysticks { get { return joysticks.AsReadOnly(); } }

			/// <summary>Host or test only: connects a joystick to this player.</summary>
			public void AddJoystick(Joystick joystick) {
				if (!joysticks.Contains(joystick)) {
					joysticks.Add(joystick);
				}
			}

			/// <summary>Host or test only: disconnects a joystick from this player.</summary>
			public void RemoveJoystick(Joystick joystick) {
				joysticks.Remove(joystick);
			}
		}
	}
}
