// Stand-in for Steamworks.NET (namespace Steamworks) and its SteamManager (plain C#, no Steam client):
// Steam is not running here, so SteamManager.Initialized is false and the API calls throw as
// Steamworks.NET does before SteamAPI.Init has succeeded.
using System;

/// <summary>The game's Steam start-up component; Initialized says whether SteamAPI.Init succeeded.</summary>
public class SteamManager : UnityEngine.MonoBehaviour {
	public static bool Initialized => Steamworks.SteamStandin.running;
}

namespace Steamworks {
	/// <summary>Whether the stand-in plays a running Steam client (not yet: always false).</summary>
	internal static class SteamStandin {
		internal static bool running => false;

		internal static void Check() {
			if (!running) throw new InvalidOperationException("Steamworks is not initialized.");
		}
	}

	public enum EResult { k_EResultNone = 0, k_EResultOK = 1, k_EResultFail = 2, k_EResultNoConnection = 3 }

	public enum EWorkshopFileType { k_EWorkshopFileTypeCommunity = 0, k_EWorkshopFileTypeMicrotransaction = 1 }

	public enum ERemoteStoragePublishedFileVisibility {
		k_ERemoteStoragePublishedFileVisibilityPublic = 0,
		k_ERemoteStoragePublishedFileVisibilityFriendsOnly = 1,
		k_ERemoteStoragePublishedFileVisibilityPrivate = 2,
	}

	public struct AppId_t {
		public uint m_AppId;
		public AppId_t(uint value) => m_AppId = value;
		public override string ToString() => m_AppId.ToString();
	}

	public struct PublishedFileId_t {
		public ulong m_PublishedFileId;
		public PublishedFileId_t(ulong value) => m_PublishedFileId = value;
		public override string ToString() => m_PublishedFileId.ToString();
	}

	public struct SteamAPICall_t {
		public ulong m_SteamAPICall;
		public SteamAPICall_t(ulong value) => m_SteamAPICall = value;
	}

	public struct UGCUpdateHandle_t {
		public ulong m_UGCUpdateHandle;
		public UGCUpdateHandle_t(ulong value) => m_UGCUpdateHandle = value;
	}

	public struct HAuthTicket {
		public uint m_HAuthTicket;
		public HAuthTicket(uint value) => m_HAuthTicket = value;
	}

	public struct CreateItemResult_t {
		public EResult m_eResult;
		public PublishedFileId_t m_nPublishedFileId;
		public bool m_bUserNeedsToAcceptWorkshopLegalAgreement;
	}

	public struct SubmitItemUpdateResult_t {
		public EResult m_eResult;
		public bool m_bUserNeedsToAcceptWorkshopLegalAgreement;
		public PublishedFileId_t m_nPublishedFileId;
	}

	/// <summary>Receives the answer to one asynchronous Steam call (set with Set).</summary>
	public sealed class CallResult<T> : IDisposable {
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);

		APIDispatchDelegate func;
		SteamAPICall_t call;
		bool active;

		public CallResult(APIDispatchDelegate func = null) => this.func = func;

		public static CallResult<T> Create(APIDispatchDelegate func = null) => new CallResult<T>(func);

		public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null) {
			if (func != null) this.func = func;
			call = hAPICall;
			active = hAPICall.m_SteamAPICall != 0;
		}

		public bool IsActive() => active;
		public void Cancel() => active = false;
		public void Dispose() => Cancel();
	}

	public static class SteamUser {
		public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket) {
			SteamStandin.Check();
			pcbTicket = 0;
			return default;
		}
	}

	public static class SteamFriends {
		public static string GetPersonaName() {
			SteamStandin.Check();
			return "";
		}
	}

	public static class SteamUtils {
		public static AppId_t GetAppID() {
			SteamStandin.Check();
			return default;
		}
	}

	public static class SteamUGC {
		public static SteamAPICall_t CreateItem(AppId_t nConsumerAppId, EWorkshopFileType eFileType) {
			SteamStandin.Check();
			return default;
		}

		public static UGCUpdateHandle_t StartItemUpdate(AppId_t nConsumerAppId, PublishedFileId_t nPublishedFileID) {
			SteamStandin.Check();
			return default;
		}

		public static bool SetItemTitle(UGCUpdateHandle_t handle, string pchTitle) => Update(handle);
		public static bool SetItemDescription(UGCUpdateHandle_t handle, string pchDescription) => Update(handle);
		public static bool SetItemContent(UGCUpdateHandle_t handle, string pszContentFolder) => Update(handle);
		public static bool SetItemPreview(UGCUpdateHandle_t handle, string pszPreviewFile) => Update(handle);
		public static bool SetItemVisibility(UGCUpdateHandle_t handle, ERemoteStoragePublishedFileVisibility eVisibility) => Update(handle);

		public static SteamAPICall_t SubmitItemUpdate(UGCUpdateHandle_t handle, string pchChangeNote) {
			SteamStandin.Check();
			return default;
		}

		static bool Update(UGCUpdateHandle_t handle) {
			SteamStandin.Check();
			return false;
		}
	}
}
