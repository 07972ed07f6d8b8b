// Stands in for Rewired.InputActionEventData: what an input event handler is given.
namespace Rewired
{
	public struct InputActionEventData
	{
		public int playerId;
		public int actionId;

		public InputActionEventData(int playerId, int actionId) {
			this.playerId = playerId;
			this.actionId = actionId;
		}

		public bool GetButtonDown() {
			return ReInput.players.GetPlayer(playerId).GetButtonDown(actionId);
		}
	}
}
