// Stand-in for the PlayFab client SDK (namespaces PlayFab and PlayFab.ClientModels) (plain C#): the
// service is played in memory for this process. Accounts are made on a first login by custom id or by
// Steam ticket (checked against the Steam stand-in), and hold a display name, statistics (each update adds
// its value) and user data. Every call is answered a frame later, as the SDK's callbacks come. Host.Reset
// forgets the service (its accounts and login), as it destroys the SdkRunner the service was made with.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;

namespace PlayFab {
	/// <summary>
	/// This stub has only ErrorMessage; the SDK's PlayFabError also carries the error code, the
	/// HTTP status and error details.
	/// </summary>
	public class PlayFabError {
		public string ErrorMessage;
	}

	public static class PlayFabClientAPI {
		sealed class Account {
			public string id, name;
			public DateTime created;
			public DateTime? firstLogin, lastLogin;
			public readonly Dictionary<string, int> stats = new Dictionary<string, int>();
			public readonly Dictionary<string, string> data = new Dictionary<string, string>();
		}

		sealed class Service {
			/// <summary>Accounts by login: "custom:ID" and "steam:STEAMID".</summary>
			public readonly Dictionary<string, Account> logins = new Dictionary<string, Account>();
			public readonly List<Account> accounts = new List<Account>();
			public Account current;
			public string ticket;
		}

		sealed class Refusal : Exception {
			public readonly PlayFabError error;
			public Refusal(string message) => error = new PlayFabError { ErrorMessage = message };
		}

		static Service svc;
		static SdkRunner runner;

		/// <summary>The service; a new empty one once Host.Reset has destroyed the SdkRunner it was made with.</summary>
		static Service service {
			get {
				if (runner != SdkRunner.instance) {
					runner = SdkRunner.instance;
					svc = new Service();
				}
				return svc;
			}
		}

		public static bool IsClientLoggedIn() => !string.IsNullOrEmpty(service.ticket);

		/// <summary>
		/// extraHeaders is ignored here, and only request.TitleId counts. The SDK sends the headers
		/// with the request and falls back to the title id in PlayFabSettings when the request
		/// leaves it empty.
		/// </summary>
		public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) =>
			Answer(request, false, (s, r) => Login(s, r.TitleId, string.IsNullOrEmpty(r.CustomId) ? null : "custom:" + r.CustomId, r.CreateAccount == true), resultCallback, errorCallback, customData);

		public static void LoginWithSteam(LoginWithSteamRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) =>
			Answer(request, false, (s, r) => Login(s, r.TitleId, SteamKey(r.SteamTicket), r.CreateAccount == true), resultCallback, errorCallback, customData);

		public static void LinkCustomID(LinkCustomIDRequest request, Action<LinkCustomIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) =>
			Answer(request, true, (s, r) => Link(s, string.IsNullOrEmpty(r.CustomId) ? null : "custom:" + r.CustomId, r.ForceLink == true, new LinkCustomIDResult()), resultCallback, errorCallback, customData);

		public static void LinkSteamAccount(LinkSteamAccountRequest request, Action<LinkSteamAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) =>
			Answer(request, true, (s, r) => Link(s, SteamKey(r.SteamTicket), r.ForceLink == true, new LinkSteamAccountResult()), resultCallback, errorCallback, customData);

		public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) =>
			Answer(request, true, (s, r) => {
				string name = r.DisplayName?.Trim();
				if (name == null || name.Length < 3 || name.Length > 25) throw new Refusal("DisplayName must be between 3 and 25 characters");
				if (s.accounts.Any(a => a != s.current && a.name == name)) throw new Refusal("Name not available");
				s.current.name = name;
				return new UpdateUserTitleDisplayNameResult { DisplayName = name };
			}, resultCallback, errorCallback, customData);

		public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) =>
			Answer(request, true, (s, r) => {
				var a = s.current;
				foreach (var d in r.Data ?? new Dictionary<string, string>()) a.data[d.Key] = d.Value;
				foreach (string k in r.KeysToRemove ?? new List<string>()) a.data.Remove(k);
				return new UpdateUserDataResult();
			}, resultCallback, errorCallback, customData);

		/// <summary>Adds each value to its statistic (a new statistic starts at 0).</summary>
		public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) =>
			Answer(request, true, (s, r) => {
				if (r.Statistics == null || r.Statistics.Any(u => string.IsNullOrEmpty(u?.StatisticName)))
					throw new Refusal("Statistics must each have a StatisticName");
				foreach (var u in r.Statistics) s.current.stats[u.StatisticName] = s.current.stats.GetValueOrDefault(u.StatisticName) + u.Value;
				return new UpdatePlayerStatisticsResult();
			}, resultCallback, errorCallback, customData);

		/// <summary>The asked statistics that the player has (all of them when none are named).</summary>
		public static void GetPlayerStatistics(GetPlayerStatisticsRequest request, Action<GetPlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) =>
			Answer(request, true, (s, r) => new GetPlayerStatisticsResult {
				Statistics = (r.StatisticNames ?? s.current.stats.Keys.ToList()).Where(s.current.stats.ContainsKey)
					.Select(n => new StatisticValue { StatisticName = n, Value = s.current.stats[n] }).ToList(),
			}, resultCallback, errorCallback, customData);

		public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) =>
			Answer(request, true, (s, r) => {
				var a = !string.IsNullOrEmpty(r.PlayFabId) ? s.accounts.Find(x => x.id == r.PlayFabId) : s.current;
				if (a == null) throw new Refusal("Account not found");
				return new GetAccountInfoResult { AccountInfo = new UserAccountInfo {
					PlayFabId = a.id, Created = a.created, PrivateInfo = new UserPrivateAccountInfo(),
					TitleInfo = new UserTitleInfo { DisplayName = a.name, FirstLogin = a.firstLogin, LastLogin = a.lastLogin },
				} };
			}, resultCallback, errorCallback, customData);

		/// <summary>The player's friends: with IncludeSteamFriends, the Steam friends of the account's linked Steam
		/// user (when that user runs the Steam stand-in) who have accounts.</summary>
		public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) =>
			Answer(request, true, (s, r) => {
				var friends = new List<FriendInfo>();
				bool linked = Steamworks.SteamStandin.running && s.logins.GetValueOrDefault("steam:" + Steamworks.SteamStandin.user.id) == s.current;
				if (r.IncludeSteamFriends == true && linked)
					foreach (var f in Steamworks.SteamStandin.Friends())
						if (s.logins.TryGetValue("steam:" + f.id, out var a)) friends.Add(new FriendInfo { FriendPlayFabId = a.id, TitleDisplayName = a.name });
				return new GetFriendsListResult { Friends = friends };
			}, resultCallback, errorCallback, customData);

		static string SteamKey(string ticket) {
			ulong id = Steamworks.SteamStandin.TicketUser(ticket);
			if (id == 0) throw new Refusal("Steam API AuthenticateUserTicket error response: Invalid ticket");
			return "steam:" + id;
		}

		static LoginResult Login(Service s, string titleId, string key, bool create) {
			if (string.IsNullOrEmpty(titleId)) throw new Refusal("Must have TitleId set to call this method");
			if (key == null) throw new Refusal("Invalid input parameters");
			bool made = !s.logins.TryGetValue(key, out var a);
			if (made) {
				if (!create) throw new Refusal("User not found");
				s.accounts.Add(a = s.logins[key] = new Account { id = (s.accounts.Count + 1).ToString("X16"), created = DateTime.UtcNow });
			}
			a.firstLogin ??= DateTime.UtcNow;
			a.lastLogin = DateTime.UtcNow;
			s.current = a;
			s.ticket = a.id + "-" + Guid.NewGuid().ToString("N");
			return new LoginResult { PlayFabId = a.id, NewlyCreated = made };
		}

		/// <summary>Links the login to the logged-in account; one login of each kind per account.</summary>
		static T Link<T>(Service s, string key, bool force, T result) {
			if (key == null) throw new Refusal("Invalid input parameters");
			string kind = key.Substring(0, key.IndexOf(':') + 1);
			string mine = s.logins.FirstOrDefault(p => p.Value == s.current && p.Key.StartsWith(kind)).Key;
			if (mine != null && mine != key) throw new Refusal("This account is already linked to another login of this kind");
			if (s.logins.TryGetValue(key, out var other) && other != s.current && !force)
				throw new Refusal("This login is already linked to another account");
			s.logins[key] = s.current;
			return result;
		}

		/// <summary>Answers a call on the next frame: the service does the work then, or refuses it (also when the
		/// call needs a login and there is none).</summary>
		static void Answer<TRequest, TResult>(TRequest request, bool needsLogin, Func<Service, TRequest, TResult> work, Action<TResult> resultCallback, Action<PlayFabError> errorCallback, object customData)
			where TRequest : PlayFabRequestCommon where TResult : PlayFabResultCommon {
			var s = service;
			SdkRunner.NextFrame(() => {
				TResult result;
				try {
					// This stub refuses a call made without a login through errorCallback, a frame
					// later. The SDK instead throws a PlayFabException at the moment of the call.
					if (needsLogin && s.current == null) throw new Refusal("Must be logged in to call this method");
					result = work(s, request);
				}
				catch (Refusal r) {
					errorCallback?.Invoke(r.error);
					return;
				}
				result.CustomData = customData;
				resultCallback?.Invoke(result);
			});
		}
	}
}

namespace PlayFab.ClientModels {
	/// <summary>
	/// This stub has only Public; the SDK's enum also has Private. UpdateUserData here ignores
	/// Permission.
	/// </summary>
	public enum UserDataPermission { Public }

	public class PlayFabRequestCommon { }

	public class PlayFabResultCommon {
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
		public string PlayFabId;
		public bool NewlyCreated;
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

	public class UpdateUserDataResult : PlayFabResultCommon { }

	public class StatisticUpdate {
		public string StatisticName;
		public uint? Version;
		public int Value;
	}

	public class StatisticValue {
		public string StatisticName;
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
		public string PlayFabId;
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
		public DateTime? FirstLogin, LastLogin;
	}

	public class GetFriendsListRequest : PlayFabRequestCommon {
		public bool? IncludeSteamFriends;
	}

	public class GetFriendsListResult : PlayFabResultCommon {
		public List<FriendInfo> Friends;
	}

	public class FriendInfo {
		public string FriendPlayFabId, Username, TitleDisplayName;
	}
}
