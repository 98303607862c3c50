// Stand-in for Facepunch.Steamworks (namespace Facepunch.Steamworks) (plain C#, no Steam client): the
// Steam client is the STEAM_STANDIN folder described in stubs/Steamworks/Steamworks.cs. A Client is valid
// while that folder runs Steam; the user, friends and Workshop items are read from it as they are asked for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Steamworks;

namespace Facepunch.Steamworks {
	public class Client : IDisposable {
		public static Client Instance { get; private set; }

		bool disposed;

		public bool IsValid => !disposed && SteamStandin.running;
		public uint AppId { get; }
		public ulong SteamId => IsValid ? SteamStandin.user.id : 0;
		public Friends Friends { get; } = new Friends();
		public Workshop Workshop { get; } = new Workshop();
		public Overlay Overlay { get; } = new Overlay();

		public Client(uint appId) {
			if (Instance != null)
				throw new Exception("Only one Facepunch.Steamworks.Client can exist - dispose the old one before trying to create a new one.");
			AppId = SteamStandin.appId = appId;
			Instance = this;
		}

		/// <summary>Runs Steam's pending callbacks.</summary>
		public void Update() { }

		public void Dispose() {
			disposed = true;
			if (Instance == this) Instance = null;
		}
	}

	public class SteamFriend {
		public ulong Id { get; internal set; }
		public string Name { get; internal set; }
		internal bool inThisGame;
		public bool IsPlayingThisGame => inThisGame || CurrentAppId != 0 && CurrentAppId == Client.Instance?.AppId;
		public ulong CurrentAppId { get; internal set; }
	}

	public class Friends {
		/// <summary>The user's friends as the Steam client has them now (friends.json).</summary>
		public IEnumerable<SteamFriend> AllFriends => SteamStandin.running
			? SteamStandin.Friends().Select(p => new SteamFriend {
				Id = p.id, Name = p.name, inThisGame = p.online && p.playingThisGame,
				CurrentAppId = p.online ? p.appId : 0,
			}).ToList()
			: new List<SteamFriend>();
	}

	public class Overlay {
		/// <summary>Opens the page in the Steam overlay: logged, as there is no overlay here.</summary>
		public void OpenUrl(string url) => UnityEngine.Debug.Log("Steam overlay opens " + url);
	}

	public class Workshop {
		public enum ItemType { Community = 0 }

		public int NumSubscribedItems => SteamStandin.Subscribed().Count;

		/// <summary>Fills the array with the ids of subscribed items; returns how many were written.</summary>
		public int GetSubscribedItems(ulong[] items) {
			var subscribed = SteamStandin.Subscribed();
			int n = Math.Min(items.Length, subscribed.Count);
			subscribed.CopyTo(0, items, 0, n);
			return n;
		}

		public Item GetItem(ulong itemid) => new Item(itemid);

		public Editor CreateItem(uint workshopUploadAppId, ItemType type) => new Editor();

		public class Item {
			/// <summary>Whether the item's folder is there without the ".notinstalled" mark.</summary>
			public bool Installed => Directory != null && Directory.Exists && !File.Exists(Path.Combine(Directory.FullName, ".notinstalled"));
			public bool Downloading { get; internal set; }
			public double DownloadProgress { get; internal set; }
			/// <summary>The item's folder (workshop/&lt;id&gt;); null while Steam is not running.</summary>
			public DirectoryInfo Directory { get; }

			public Item(ulong id) {
				if (SteamStandin.running) Directory = new DirectoryInfo(SteamStandin.ItemDir(id));
			}

			/// <summary>Subscribed items are the item folders, so an item that exists is subscribed already.</summary>
			public void Subscribe() { }

			/// <summary>Starts downloading an item that exists: it is downloaded on the next frame and installed on the
			/// one after. False when there is no such item.</summary>
			public bool Download(bool highPriority = true) {
				if (Directory == null || !Directory.Exists) return false;
				if (Installed || Downloading) return true;
				Downloading = true;
				DownloadProgress = 0;
				SdkRunner.Run(Fetch());
				return true;
			}

			IEnumerator Fetch() {
				yield return null;
				DownloadProgress = 1;
				yield return null;
				File.Delete(Path.Combine(Directory.FullName, ".notinstalled"));
				Downloading = false;
			}
		}

		public class Editor {
			public enum VisibilityType { Public = 0 }

			public ulong Id { get; internal set; }
			public string Title, Description, Folder, PreviewImage, ChangeNote;
			public VisibilityType? Visibility;
			public bool Publishing { get; internal set; }
			public string Error { get; internal set; }
			public int BytesUploaded { get; internal set; }
			public int BytesTotal { get; internal set; }
			public double Progress { get; internal set; }
			public bool NeedToAgreeToWorkshopLegal { get; internal set; }

			/// <summary>Uploads the item as a new Workshop item (or an update of Id) over the next frame;
			/// without Steam it ends at once with an error.</summary>
			public void Publish() {
				if (!SteamStandin.running) {
					Error = "Steam is not running";
					Progress = 1;
					return;
				}
				Publishing = true;
				SdkRunner.NextFrame(() => {
					if (Id == 0) Id = SteamStandin.NewItemId();
					if (Folder != null && System.IO.Directory.Exists(Folder))
						BytesTotal = BytesUploaded = (int)new DirectoryInfo(Folder).GetFiles().Sum(f => f.Length);
					var r = SteamStandin.Publish(new SteamStandin.ItemUpdate {
						id = Id, title = Title, description = Description, content = Folder, changeNote = ChangeNote,
						preview = PreviewImage == null || Folder == null ? PreviewImage : Path.Combine(Folder, PreviewImage),
						visibility = (Visibility ?? VisibilityType.Public).ToString(),
					});
					Error = r == EResult.k_EResultOK ? null : r.ToString();
					Publishing = false;
					Progress = 1;
				});
			}
		}
	}
}
