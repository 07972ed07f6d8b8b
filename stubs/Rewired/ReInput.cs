// Stands in for Rewired's entry point (ReInput): the players by id and the action mapping.
// Players are made on first use; the host or a test gives them joysticks (see Joystick.cs).
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public static class ReInput
	{
		public static PlayerHelper players = new PlayerHelper();
		public static MappingHelper mapping = new MappingHelper();

		static ReInput() {
			Engine.Resetting += () => {
				players = new PlayerHelper();
				mapping = new MappingHelper();
			};
		}
	}

	public class PlayerHelper
	{
		private readonly List<Player> all = new List<Player>();

		public int allPlayerCount { get { return all.Count; } }

		public IList<Player> AllPlayers { get { return all.AsReadOnly(); } }

		public Player GetPlayer(int playerId) {
			foreach (Player player in all) {
				if (player.id == playerId) {
					return player;
				}
			}
			Player created = new Player(playerId);
			all.Add(created);
			return created;
		}
	}

	public class MappingHelper
	{
		private readonly Dictionary<int, InputAction> actions = new Dictionary<int, InputAction>();

		/// <summary>The action with this id; its descriptiveName is "Action id" until the host names it.</summary>
		public InputAction GetAction(int actionId) {
			InputAction action;
			if (!actions.TryGetValue(actionId, out action)) {
				action = new InputAction(actionId);
				actions[actionId] = action;
			}
			return action;
		}
	}

	public class InputAction
	{
		public readonly int id;
		public string descriptiveName;

		public InputAction(int id) {
			this.id = id;
			descriptiveName = "Action " + id;
		}
	}
}
