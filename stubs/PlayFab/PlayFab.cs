// Stand-in for the PlayFab client SDK (namespaces PlayFab and PlayFab.ClientModels) (plain C#, no
// service): no PlayFab service is reachable here, so the client never logs in and every call answers
// with an error, a frame later as the SDK's callbacks come.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;

namespace PlayFab {
	public enum PlayFabErrorCode { Unknown = 1, ServiceUnavailable = 1123, NotAuthenticated = 1074 }

	public class PlayFabError {
		public int HttpCode;
		public string HttpStatus;
		public PlayFabErrorCode Error;
		public string ErrorMessage;
		public Dictionary<string, List<string>> ErrorDetails;
		public object CustomData;

		public string GenerateErrorReport() {
			var report = ErrorMessage ?? "";
			if (ErrorDetails != null)
				foreach (var d in ErrorDetails) report += "\n" + d.Key + ": " + string.Join(", ", d.Value);
			return report;
		}
	}

	public static class PlayFabSettings {
		public static string TitleId;
	}

	public static class PlayFabClientAPI {
		static string sessionTicket;

		public static bool IsClientLoggedIn() => !string.IsNullOrEmpty(sessionTicket);

		public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) =>
			Answer(false, resultCallback, errorCallback, customData);

		public static void LoginWithSteam(LoginWithSteamRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) =>
			Answer(false, resultCallback, errorCallback, customData);

		public static void LinkCustomID(LinkCustomIDRequest request, Action<LinkCustomIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) =>
			Answer(true, resultCallback, errorCallback, customData);

		public static void LinkSteamAccount(LinkSteamAccountRequest request, Action<LinkSteamAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) =>
			Answer(true, resultCallback, errorCallback, customData);

		public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) =>
			Answer(true, resultCallback, errorCallback, customData);

		public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) =>
			Answer(true, resultCallback, errorCallback, customData);

		public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) =>
			Answer(true, resultCallback, errorCallback, customData);

		public static void GetPlayerStatistics(GetPlayerStatisticsRequest request, Action<GetPlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) =>
			Answer(true, resultCallback, errorCallback, customData);

		public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) =>
			Answer(true, resultCallback, errorCallback, customData);

		public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) =>
			Answer(true, resultCallback, errorCallback, customData);

		/// <summary>Answers a call on the next frame. There is no service, so the answer is an error:
		/// not logged in for calls that need a login, unreachable service for the logins.</summary>
		static void Answer<TResult>(bool needsLogin, Action<TResult> resultCallback, Action<PlayFabError> errorCallback, object customData) {
			var error = needsLogin && !IsClientLoggedIn()
				? new PlayFabError { HttpCode = 401, HttpStatus = "Unauthorized", Error = PlayFabErrorCode.NotAuthenticated, ErrorMessage = "Must be logged in to call this method", CustomData = customData }
				: new PlayFabError { HttpCode = 503, HttpStatus = "ServiceUnavailable", Error = PlayFabErrorCode.ServiceUnavailable, ErrorMessage = "Cannot reach the PlayFab service", CustomData = customData };
			SdkRunner.NextFrame(() => errorCallback?.Invoke(error));
		}
	}
}

namespace PlayFab.ClientModels {
	public enum UserDataPermission { Private, Public }

	public class PlayFabRequestCommon { }

	public class PlayFabResultCommon {
		public PlayFabRequestCommon Request;
		public object CustomData;
	}

	public class LoginWithCustomIDRequest : PlayFabRequestCommon {
		public string TitleId, CustomId;
		public bool? CreateAccount;
	}

	public class LoginWithSteamRequest : PlayFabRequestCommon {
		public string TitleId, SteamTicket;
		public bool? CreateAccount;
	}

	public class LoginResult : PlayFabResultCommon {
		public string PlayFabId, SessionTicket;
		public bool NewlyCreated;
		public DateTime? LastLoginTime;
	}

	public class LinkCustomIDRequest : PlayFabRequestCommon {
		public string CustomId;
		public bool? ForceLink;
	}

	public class LinkCustomIDResult : PlayFabResultCommon { }

	public class LinkSteamAccountRequest : PlayFabRequestCommon {
		public string SteamTicket;
		public bool? ForceLink;
	}

	public class LinkSteamAccountResult : PlayFabResultCommon { }

	public class UpdateUserTitleDisplayNameRequest : PlayFabRequestCommon {
		public string DisplayName;
	}

	public class UpdateUserTitleDisplayNameResult : PlayFabResultCommon {
		public string DisplayName;
	}

	public class UpdateUserDataRequest : PlayFabRequestCommon {
		public Dictionary<string, string> Data;
		public List<string> KeysToRemove;
		public UserDataPermission? Permission;
	}

	public class UpdateUserDataResult : PlayFabResultCommon {
		public uint DataVersion;
	}

	public class StatisticUpdate {
		public string StatisticName;
		public uint? Version;
		public int Value;
	}

	public class StatisticValue {
		public string StatisticName;
		public uint Version;
		public int Value;
	}

	public class UpdatePlayerStatisticsRequest : PlayFabRequestCommon {
		public List<StatisticUpdate> Statistics;
	}

	public class UpdatePlayerStatisticsResult : PlayFabResultCommon { }

	public class GetPlayerStatisticsRequest : PlayFabRequestCommon {
		public List<string> StatisticNames;
	}

	public class GetPlayerStatisticsResult : PlayFabResultCommon {
		public List<StatisticValue> Statistics;
	}

	public class GetAccountInfoRequest : PlayFabRequestCommon {
		public string PlayFabId, Username, Email, TitleDisplayName;
	}

	public class GetAccountInfoResult : PlayFabResultCommon {
		public UserAccountInfo AccountInfo;
	}

	public class UserAccountInfo {
		public string PlayFabId, Username;
		public DateTime Created;
		public UserPrivateAccountInfo PrivateInfo;
		public UserTitleInfo TitleInfo;
	}

	public class UserPrivateAccountInfo {
		public string Email;
	}

	public class UserTitleInfo {
		public string DisplayName;
		public DateTime Created;
		public DateTime? FirstLogin, LastLogin;
	}

	public class GetFriendsListRequest : PlayFabRequestCommon {
		public bool? IncludeSteamFriends, IncludeFacebookFriends;
	}

	public class GetFriendsListResult : PlayFabResultCommon {
		public List<FriendInfo> Friends;
	}

	public class FriendInfo {
		public string FriendPlayFabId, Username, TitleDisplayName;
	}
}
