// Stands in for Steamworks.NET's value types: the app and game ids, the result codes and the three
// stats callback structs.
namespace Steamworks
{
	public struct AppId_t
	{
		public uint m_AppId;

		public AppId_t(uint value) {
			m_AppId = value;
		}
	}

	public struct CGameID
	{
		private readonly ulong m_GameID;

		public CGameID(AppId_t appId) {
			m_GameID = appId.m_AppId;
		}

		public static explicit operator ulong(CGameID id) {
			return id.m_GameID;
		}
	}

	public enum EResult { k_EResultOK, k_EResultFail, k_EResultInvalidParam }

	public struct UserStatsReceived_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserStatsStored_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserAchievementStored_t
	{
		public ulong m_nGameID;
		public string m_rgchAchievementName;
		public uint m_nCurProgress;
		public uint m_nMaxProgress;
	}

	public static class SteamUtils
	{
		private const uint appId = 1;

		public static AppId_t GetAppID() {
			return new AppId_t(appId);
		}
	}
}
