// Stand-in for Steamworks.NET (namespace Steamworks) and its SteamManager (plain C#, no Steam client).
// The Steam client is played by a folder named by the environment variable STEAM_STANDIN; Steam runs
// while that folder holds user.json, otherwise it is not running and the API calls throw as
// Steamworks.NET does before SteamAPI.Init has succeeded. The folder (read live, so a program may change it):
//   user.json        the logged-in user: {"id": 76561190000000001, "name": "Player"}
//   friends.json     optional: [{"id": 76561190000000002, "name": "Ann", "online": true, "playingThisGame": true,
//                    "appId": 0}] ("online" defaults to true; "appId" is another game being played)
//   workshop/<id>/   one folder per subscribed Workshop item (id = decimal PublishedFileId) holding its files;
//                    a file ".notinstalled" marks an item not yet installed (Download removes it, two frames
//                    later); "item.json" holds what an upload set: title, description, visibility, changeNote, owner.
// Auth session tickets are 12 bytes: the user id then the ticket handle, both big-endian. Workshop
// uploads (SteamUGC here, Workshop.Editor in Facepunch) make a new item folder with the next free id.
// CallResults are answered on a later frame through SdkRunner (the game calls no SteamAPI.RunCallbacks).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

/// <summary>The game's Steam start-up component; Initialized says whether SteamAPI.Init succeeded.</summary>
public class SteamManager : UnityEngine.MonoBehaviour {
	public static bool Initialized => Steamworks.SteamStandin.running;
}

namespace Steamworks {
	/// <summary>The Steam client played by the STEAM_STANDIN folder, shared by both Steam libraries.</summary>
	internal static class SteamStandin {
		internal sealed class Person {
			public ulong id;
			public string name;
			public bool online = true, playingThisGame;
			public uint appId;
		}

		internal sealed class ItemUpdate {
			public ulong id;
			public string title, description, content, preview, visibility, changeNote;
		}

		static readonly JsonSerializerOptions json = new JsonSerializerOptions {
			IncludeFields = true, PropertyNameCaseInsensitive = true, WriteIndented = true,
			NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowReadingFromString,
		};
		static readonly Dictionary<ulong, object> results = new Dictionary<ulong, object>();
		static ulong lastCall, issued;
		static uint lastTicket;
		static string issuedIn;

		internal static string folder => Environment.GetEnvironmentVariable("STEAM_STANDIN");
		internal static bool running => !string.IsNullOrEmpty(folder) && File.Exists(Path.Combine(folder, "user.json"));
		internal static string workshop => Path.Combine(folder, "workshop");
		internal static Person user => Read<Person>("user.json") ?? new Person();
		internal static uint appId;

		internal static void Check() {
			if (!running) throw new InvalidOperationException("Steamworks is not initialized.");
		}

		static T Read<T>(string file) where T : class {
			string p = running ? Path.Combine(folder, file) : null;
			return p != null && File.Exists(p) ? JsonSerializer.Deserialize<T>(File.ReadAllText(p), json) : null;
		}

		internal static List<Person> Friends() => Read<List<Person>>("friends.json") ?? new List<Person>();

		/// <summary>A new session ticket for the user: its id then a new handle, big-endian.</summary>
		internal static byte[] Ticket() {
			uint handle = ++lastTicket;
			var t = new byte[12];
			ulong id = user.id;
			for (int i = 0; i < 8; i++) t[i] = (byte)(id >> (56 - 8 * i));
			for (int i = 0; i < 4; i++) t[8 + i] = (byte)(handle >> (24 - 8 * i));
			return t;
		}

		/// <summary>The Steam id a hex-encoded ticket was issued to, 0 when it is no ticket.</summary>
		internal static ulong TicketUser(string hex) {
			byte[] t;
			try { t = Convert.FromHexString(hex ?? ""); } catch (FormatException) { return 0; }
			ulong id = 0;
			if (t.Length == 12) for (int i = 0; i < 8; i++) id = id << 8 | t[i];
			return id;
		}

		internal static string ItemDir(ulong id) => Path.Combine(workshop, id.ToString());

		/// <summary>Ids of the subscribed items (the numbered folders), in order.</summary>
		internal static List<ulong> Subscribed() {
			var ids = new List<ulong>();
			if (running && Directory.Exists(workshop))
				foreach (var d in new DirectoryInfo(workshop).GetDirectories())
					if (ulong.TryParse(d.Name, out ulong id)) ids.Add(id);
			ids.Sort();
			return ids;
		}

		/// <summary>The next free item id: above every item folder and every id given out for this folder.</summary>
		internal static ulong NewItemId() {
			ulong max = issuedIn == folder ? issued : 0;
			foreach (ulong id in Subscribed()) max = Math.Max(max, id);
			issuedIn = folder;
			return issued = max + 1;
		}

		/// <summary>Writes an item's content, preview and details into its folder, which becomes an installed item.</summary>
		internal static EResult Publish(ItemUpdate u) {
			if (!running) return EResult.k_EResultNoConnection;
			if (u.content == null || !Directory.Exists(u.content)) return EResult.k_EResultFileNotFound;
			string dir = ItemDir(u.id);
			Directory.CreateDirectory(dir);
			foreach (string f in Directory.GetFiles(u.content)) File.Copy(f, Path.Combine(dir, Path.GetFileName(f)), true);
			if (u.preview != null && File.Exists(u.preview) && !File.Exists(Path.Combine(dir, Path.GetFileName(u.preview))))
				File.Copy(u.preview, Path.Combine(dir, Path.GetFileName(u.preview)));
			File.WriteAllText(Path.Combine(dir, "item.json"), JsonSerializer.Serialize(new Dictionary<string, object> {
				["title"] = u.title, ["description"] = u.description, ["visibility"] = u.visibility,
				["changeNote"] = u.changeNote, ["owner"] = user.id,
			}, json));
			File.Delete(Path.Combine(dir, ".notinstalled"));
			return EResult.k_EResultOK;
		}

		/// <summary>Starts an asynchronous call; its work runs on the next frame and the result waits for its CallResult.</summary>
		internal static SteamAPICall_t Call(Func<object> work) {
			ulong h = ++lastCall;
			SdkRunner.NextFrame(() => results[h] = work());
			return new SteamAPICall_t(h);
		}

		internal static IEnumerator Await(ulong h, Func<bool> stillWanted, Action<object> answer) {
			do yield return null; while (!results.ContainsKey(h));
			results.Remove(h, out object r);
			if (stillWanted()) answer(r);
		}
	}

	public enum EResult { k_EResultOK = 1, k_EResultNoConnection = 3, k_EResultFileNotFound = 9 }

	public enum EWorkshopFileType { k_EWorkshopFileTypeCommunity = 0 }

	public enum ERemoteStoragePublishedFileVisibility { k_ERemoteStoragePublishedFileVisibilityPublic = 0 }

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

	/// <summary>The game keeps no handle: only the type.</summary>
	public struct HAuthTicket { }

	public struct CreateItemResult_t {
		public EResult m_eResult;
		public PublishedFileId_t m_nPublishedFileId;
	}

	public struct SubmitItemUpdateResult_t {
		public EResult m_eResult;
	}

	/// <summary>Receives the answer to one asynchronous Steam call (set with Set), on a later frame.</summary>
	public sealed class CallResult<T> {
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
			ulong h = hAPICall.m_SteamAPICall;
			if (active) SdkRunner.Run(SteamStandin.Await(h, () => active && call.m_SteamAPICall == h, r => {
				active = false;
				this.func?.Invoke(r is T t ? t : default, r is not T);
			}));
		}
	}

	public static class SteamUser {
		/// <summary>Writes a new session ticket into pTicket, and its length into pcbTicket (0 when it does not fit).</summary>
		public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket) {
			SteamStandin.Check();
			byte[] t = SteamStandin.Ticket();
			pcbTicket = 0;
			if (cbMaxTicket >= t.Length && pTicket.Length >= t.Length) {
				t.CopyTo(pTicket, 0);
				pcbTicket = (uint)t.Length;
			}
			return default;
		}
	}

	public static class SteamFriends {
		public static string GetPersonaName() {
			SteamStandin.Check();
			return SteamStandin.user.name ?? "";
		}
	}

	public static class SteamUtils {
		public static AppId_t GetAppID() {
			SteamStandin.Check();
			return new AppId_t(SteamStandin.appId);
		}
	}

	public static class SteamUGC {
		static readonly Dictionary<ulong, SteamStandin.ItemUpdate> updates = new Dictionary<ulong, SteamStandin.ItemUpdate>();
		static ulong lastUpdate;

		public static SteamAPICall_t CreateItem(AppId_t nConsumerAppId, EWorkshopFileType eFileType) {
			SteamStandin.Check();
			return SteamStandin.Call(() => new CreateItemResult_t {
				m_eResult = SteamStandin.running ? EResult.k_EResultOK : EResult.k_EResultNoConnection,
				m_nPublishedFileId = new PublishedFileId_t(SteamStandin.running ? SteamStandin.NewItemId() : 0),
			});
		}

		public static UGCUpdateHandle_t StartItemUpdate(AppId_t nConsumerAppId, PublishedFileId_t nPublishedFileID) {
			SteamStandin.Check();
			updates[++lastUpdate] = new SteamStandin.ItemUpdate { id = nPublishedFileID.m_PublishedFileId };
			return new UGCUpdateHandle_t(lastUpdate);
		}

		public static bool SetItemTitle(UGCUpdateHandle_t handle, string pchTitle) => Update(handle, u => u.title = pchTitle);
		public static bool SetItemDescription(UGCUpdateHandle_t handle, string pchDescription) => Update(handle, u => u.description = pchDescription);
		public static bool SetItemContent(UGCUpdateHandle_t handle, string pszContentFolder) => Update(handle, u => u.content = pszContentFolder);
		public static bool SetItemPreview(UGCUpdateHandle_t handle, string pszPreviewFile) => Update(handle, u => u.preview = pszPreviewFile);
		public static bool SetItemVisibility(UGCUpdateHandle_t handle, ERemoteStoragePublishedFileVisibility eVisibility) =>
			Update(handle, u => u.visibility = eVisibility.ToString().Substring("k_ERemoteStoragePublishedFileVisibility".Length));

		/// <summary>Publishes the update; the item's folder is written when the call completes.</summary>
		public static SteamAPICall_t SubmitItemUpdate(UGCUpdateHandle_t handle, string pchChangeNote) {
			SteamStandin.Check();
			if (!updates.Remove(handle.m_UGCUpdateHandle, out var u)) return default;
			u.changeNote = pchChangeNote;
			return SteamStandin.Call(() => new SubmitItemUpdateResult_t { m_eResult = SteamStandin.Publish(u) });
		}

		static bool Update(UGCUpdateHandle_t handle, Action<SteamStandin.ItemUpdate> set) {
			SteamStandin.Check();
			if (!updates.TryGetValue(handle.m_UGCUpdateHandle, out var u)) return false;
			set(u);
			return true;
		}
	}
}
