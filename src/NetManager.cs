/*
 * Connects to Photon and reacts to its callbacks, recording in static flags, which other code can
 * poll, when the master server and the lobby are first reached. Every room-creation helper gives
 * the room a random Seed property. The custom and private variants also copy the selected map's
 * path, name, required points, host team and any workshop id into room properties, which
 * MapManager and Player read back when the match starts. A failed random join falls back to
 * creating a fresh random room.
 */
using SolriVia;
using JetBrains.Annotations;
using Photon;
using Strategy.UI;
using Options = Strategy.UI.Options;
using UnityEngine;

namespace Strategy {
	///<summary>
	/// Callback-based MonoBehaviour that receives photon messages
	///</summary>
	public class NetManager : PunBehaviour {

		// Tracking flags for other objects to see if these have passed
		internal static bool onConnectedToMasterCallback;
		internal static bool onJoinedLobbyCallback;
		
		///<summary>
		/// Connect to photon, and see what messages we get back
		///</summary>
		internal static void Connect(){
			
			// Already connected, return gracefully
			if(PhotonNetwork.connected){
				return;
			}

			// Configure & start connection
			PhotonNetwork.playerName = Options.PlayerName.playerName;

			// Send steam id to master for possible friend connecting later
			if(Steam.connected){
				Log("Setting UserID to SteamId");
				PhotonNetwork.player.SetCustomProperties(
					new ExitGames.Client.Photon.Hashtable()
						{{"UserID", Steam.userId.ToString()}}
				);
			}
			
			// The display version is passed as the game version, which Photon uses to keep clients
			// with different versions apart in matchmaking.
			PhotonNetwork.ConnectUsingSettings(DisplayVersionNumber.versionNumber);
		}
		
		private static void Log(string msg) =>
			Debug.Log($"<color=blue><b>Photon</b></color> {msg}");
		
		

		#region Message callbacks

		/* PUN (monobehaviour) calls callbacks when certain magic happens.
		 * We're using this one to mark the first time we connect to master - it's after this that
		 * we can have an actual lobby that people can see.
		 */
		public override void OnConnectedToMaster() {
			base.OnConnectedToMaster();
			Log("NetManager.OnConnectedToMaster");
			onConnectedToMasterCallback = true;
		}

		public override void OnJoinedLobby() {
			base.OnJoinedLobby();
			Log("NetManager.OnJoinedLobby");
			onJoinedLobbyCallback = true;
		}
		
		public override void OnJoinedRoom() {
			base.OnJoinedRoom();
			Log("NetManager.OnJoinedRoom");
		}

		public override void OnPhotonJoinRoomFailed(object[] codeAndMsg) {
			base.OnPhotonJoinRoomFailed(codeAndMsg);
			// codeAndMsg holds the error code at index 0 and the message at index 1.
			Log($"NetManager.OnPhotonJoinRoomFailed: {codeAndMsg[0]} {codeAndMsg[1]}");
		}

		public override void OnPhotonRandomJoinFailed(object[] codeAndMsg) {
			base.OnPhotonRandomJoinFailed(codeAndMsg);
			Log($"NetManager.OnPhotonRandomJoinFailed: {codeAndMsg[0]} {codeAndMsg[1]}");
			Log("Creating new random room...");
			// The return value is ignored here; if creation fails, only the error log inside
			// CreateRandomRoom reports it.
			CreateRandomRoom();
		}
		
		///<summary>
		/// Give a newly created room a random seed
		///</summary>
		public override void OnCreatedRoom() {
			// Runs only on the client that created the room, and overwrites the Seed set in the
			// room options with a new random value.
			base.OnCreatedRoom();
			PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable {
				{"Seed", Random.Range(int.MinValue, int.MaxValue)}
			});
		}
		
		#endregion
		

		#region Request creation/join of rooms
		
		///<summary>
		/// Try to create a photon random map room, return false if we can't
		///</summary>
		private static bool CreateRandomRoom() {
			// Random.Range with ints excludes the upper bound, so the seed spans int.MinValue to
			// int.MaxValue - 1.
			var customProperties = new ExitGames.Client.Photon.Hashtable {
				{"Seed", Random.Range(int.MinValue, int.MaxValue)}
			};

			var roomOptions = new RoomOptions {CustomRoomProperties = customProperties};

			// A null name lets Photon generate a unique room name. CreateRoom returns false when
			// the request cannot be sent, for example when not connected.
			if(PhotonNetwork.CreateRoom(null, roomOptions, TypedLobby.Default)) {
				return true;
			}
			
			Debug.LogError("NetManager - Unable to create random map game, is Photon connected?");
			return false;
		}
		

		///<summary>
		/// First, depcrecated way of creating a unique room - CreateOrJoinPrivateRoom is preferable!
		///</summary>
		internal static bool CreateCustomRoom() {
			Log($"Setting custom room property Map to {MapManager.selectedMap?.path}");
			var customProperties = new ExitGames.Client.Photon.Hashtable {
				{"Seed", Random.Range(int.MinValue, int.MaxValue)}
			};
			var roomOptions = new RoomOptions {CustomRoomProperties = customProperties};
			
			if(MapManager.selectedMap != null) {
				// These are the properties MapManager.Start reads to load the same map on each
				// client. WorkshopId is added only for workshop maps, and its presence is what
				// sends Start down its workshop branch.
				roomOptions.CustomRoomProperties.Add("MapPath", MapManager.selectedMap.path);
				roomOptions.CustomRoomProperties.Add("MapName", MapManager.selectedMap.name);
				roomOptions.CustomRoomProperties.Add("ReqPoints", MapManager.selectedMap.reqPoints);
				// Stored as an int; Player.InitMultiPlayer reads it back to decide which side the
				// host plays.
				roomOptions.CustomRoomProperties.Add("HostTeam", (int)PlayerTeamToggle.team);
				if(MapManager.selectedMap.type == MapType.workshop)
					roomOptions.CustomRoomProperties.Add("WorkshopId", MapManager.selectedMap.workshopId.ToString());
			}
			
			if(PhotonNetwork.CreateRoom(null, roomOptions, TypedLobby.Default)) {
				return true;
			}
			
			Debug.LogError("NetManager - Unable to create custom game, is Photon connected?");
			return false;
		}

		///<summary>
		/// Join or create a private room by a strih provided by the sequence generator
		///</summary>
		internal static bool CreateOrJoinPrivateRoom(string roomName) {
			
			var customProperties = new ExitGames.Client.Photon.Hashtable {
				{"Seed", Random.Range(int.MinValue, int.MaxValue)}
			};
			// IsVisible set to false keeps the room out of lobby listings, so it can only be
			// reached by its name.
			var roomOptions = new RoomOptions {CustomRoomProperties = customProperties, IsVisible = false};
			
			if(MapManager.selectedMap != null) {
				roomOptions.CustomRoomProperties.Add("MapPath", MapManager.selectedMap.path);
				roomOptions.CustomRoomProperties.Add("MapName", MapManager.selectedMap.name);
				roomOptions.CustomRoomProperties.Add("ReqPoints", MapManager.selectedMap.reqPoints);
				roomOptions.CustomRoomProperties.Add("HostTeam", (int)PlayerTeamToggle.team);
				if(MapManager.selectedMap.type == MapType.workshop)
					roomOptions.CustomRoomProperties.Add("WorkshopId", MapManager.selectedMap.workshopId.ToString());
			}
			
			// If a room with this name already exists it is joined and these options are not
			// applied, so only the creator's properties end up in the room.
			if(PhotonNetwork.JoinOrCreateRoom(roomName, roomOptions, TypedLobby.Default)) {
				return true;
			}
			
			Debug.LogError("NetManager - Unable to create random map game, is Photon connected?");
			return false;
		}
		
		#endregion
		
	}
}
