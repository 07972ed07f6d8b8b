// Stands in for Steamworks.NET's SteamUserStats: a local, in-memory achievement store. Requests
// and stores are answered by callbacks that SteamAPI.RunCallbacks delivers on a later frame.
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamUserStats
	{
		private static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();
		private static readonly List<string> unlockedSinceStore = new List<string>();

		static SteamUserStats() {
			UnityEngine.Engine.Resetting += () => {
				achievements.Clear();
				unlockedSinceStore.Clear();
			};
		}

		private static ulong GameID() {
			return (ulong)new CGameID(SteamUtils.GetAppID());
		}

		/// <summary>Queues a UserStatsReceived_t (OK).</summary>
		public static bool RequestCurrentStats() {
			UserStatsReceived_t received = new UserStatsReceived_t();
			received.m_nGameID = GameID();
			received.m_eResult = EResult.k_EResultOK;
			SteamAPI.Queue(received);
			return true;
		}

		/// <summary>Queues a UserStatsStored_t (OK) and a UserAchievementStored_t per achievement set since the last store.</summary>
		public static bool StoreStats() {
			UserStatsStored_t stored = new UserStatsStored_t();
			stored.m_nGameID = GameID();
			stored.m_eResult = EResult.k_EResultOK;
			SteamAPI.Queue(stored);
			foreach (string name in unlockedSinceStore) {
				UserAchievementStored_t achievement = new UserAchievementStored_t();
				achievement.m_nGameID = GameID();
				achievement.m_rgchAchievementName = name;
				SteamAPI.Queue(achievement);
			}
			unlockedSinceStore.Clear();
			return true;
		}

		public static bool SetAchievement(string name) {
			bool had;
			if (!achievements.TryGetValue(name, out had) || !had) {
				achievements[name] = true;
				unlockedSinceStore.Add(name);
			}
			return true;
		}

		public static bool GetAchievement(string name, out bool achieved) {
			achievements.TryGetValue(name, out achieved);
			return true;
		}

		/// <summary>"name" gives the API name; anything else (such as "desc") is empty.</summary>
		public static string GetAchievementDisplayAttribute(string name, string key) {
			return key == "name" ? name : "";
		}

		public static bool ResetAllStats(bool achievementsToo) {
			if (achievementsToo) {
				achievements.Clear();
				unlockedSinceStore.Clear();
			}
			return true;
		}
	}
}
