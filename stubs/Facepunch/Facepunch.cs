// Stand-in for Facepunch.Steamworks (namespace Facepunch.Steamworks) (plain C#, no Steam client): Steam
// is not running here, so a new Client is not valid, Client.Instance stays null and its lists are empty.
using System;
using System.Collections.Generic;
using System.IO;

namespace Facepunch.Steamworks {
	public class Client : IDisposable {
		public static Client Instance { get; private set; }

		public bool IsValid { get; private set; }
		public uint AppId { get; }
		public ulong SteamId { get; private set; }
		public string Username { get; private set; }
		public Friends Friends { get; } = new Friends();
		public Workshop Workshop { get; } = new Workshop();
		public Overlay Overlay { get; } = new Overlay();
		public Auth Auth { get; } = new Auth();

		public Client(uint appId) {
			if (Instance != null)
				throw new Exception("Only one Facepunch.Steamworks.Client can exist - dispose the old one before trying to create a new one.");
			AppId = appId;
			IsValid = global::Steamworks.SteamStandin.running;
			if (IsValid) Instance = this;
		}

		/// <summary>Runs Steam's pending callbacks.</summary>
		public void Update() { }

		public void Dispose() {
			IsValid = false;
			if (Instance == this) Instance = null;
		}
	}

	public class SteamFriend {
		public ulong Id { get; internal set; }
		public string Name { get; internal set; }
		public bool IsOnline { get; internal set; }
		public bool IsPlaying => CurrentAppId != 0;
		public bool IsPlayingThisGame => CurrentAppId != 0 && CurrentAppId == Client.Instance?.AppId;
		public ulong CurrentAppId { get; internal set; }
	}

	public class Friends {
		internal readonly List<SteamFriend> list = new List<SteamFriend>();

		public IEnumerable<SteamFriend> AllFriends => list;
		public void Refresh() { }
		public SteamFriend Get(ulong steamid) => list.Find(f => f.Id == steamid);
	}

	public class Overlay {
		public void OpenUrl(string url) { }
	}

	public class Auth {
		public class Ticket : IDisposable {
			public byte[] Data;
			public uint Handle;
			public void Cancel() { }
			public void Dispose() => Cancel();
		}

		/// <summary>A ticket for this session; null when Steam gives none.</summary>
		public Ticket GetAuthSessionTicket() => null;
	}

	public class Workshop {
		public enum ItemType { Community = 0, Microtransaction = 1, Collection = 2, Art = 3, Video = 4, Screenshot = 5 }

		internal readonly List<ulong> subscribed = new List<ulong>();

		public int NumSubscribedItems => subscribed.Count;

		/// <summary>Fills the array with the ids of subscribed items; returns how many were written.</summary>
		public int GetSubscribedItems(ulong[] items) {
			int n = Math.Min(items.Length, subscribed.Count);
			subscribed.CopyTo(0, items, 0, n);
			return n;
		}

		public Item GetItem(ulong itemid) => new Item(itemid);

		public Editor CreateItem(uint workshopUploadAppId, ItemType type) => new Editor { Type = type };

		public class Item {
			public ulong Id { get; }
			public string Title { get; internal set; }
			public bool Installed { get; internal set; }
			public bool Downloading { get; internal set; }
			public double DownloadProgress { get; internal set; }
			public DirectoryInfo Directory { get; internal set; }

			public Item(ulong id) => Id = id;

			public void Subscribe() { }

			/// <summary>Starts downloading the item; false when it can't be.</summary>
			public bool Download(bool highPriority = true) => false;
		}

		public class Editor {
			public enum VisibilityType { Public = 0, FriendsOnly = 1, Private = 2 }

			public ulong Id { get; internal set; }
			public ItemType? Type { get; set; }
			public string Title, Description, Folder, PreviewImage, ChangeNote;
			public VisibilityType? Visibility;
			public bool Publishing { get; internal set; }
			public string Error { get; internal set; }
			public int BytesUploaded { get; internal set; }
			public int BytesTotal { get; internal set; }
			public double Progress { get; internal set; }
			public bool NeedToAgreeToWorkshopLegal { get; internal set; }

			/// <summary>Uploads the item; without Steam it ends at once with an error.</summary>
			public void Publish() {
				Error = "Steam is not running";
				Progress = 1;
			}
		}
	}
}
