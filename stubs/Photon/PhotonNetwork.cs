// Stand-in for Photon PUN's PhotonNetwork, PhotonPlayer, Room, RoomOptions, TypedLobby and state enums
// (plain C#, no server): offline mode works as in PUN (a local room with the local player as master). Online,
// the "server" lives in this process: connecting takes a few frames, the rooms are kept here and matched as the
// master server does, and the other players in them are played by the host through PhotonPeer.
using System;
using IEnumerator = System.Collections.IEnumerator;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;

public enum PhotonTargets { All, Others, AllViaServer }

public enum ConnectionState { Disconnected, Connecting, Connected }

public enum ClientState {
	PeerCreated, ConnectingToNameServer, ConnectedToNameServer, Authenticating, ConnectingToMasterserver,
	ConnectedToMaster, Joining, Joined, Leaving, Disconnected
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class TypedLobby {
	public static readonly TypedLobby Default = new TypedLobby();
}

public class RoomOptions {
	public bool IsVisible { get; set; } = true;
	public Hashtable CustomRoomProperties { get; set; }
}

public class RaiseEventOptions { }

public class Room {
	public string Name { get; }
	public bool IsOpen { get; set; } = true;
	public bool IsVisible { get; set; } = true;
	public Hashtable CustomProperties { get; } = new Hashtable();
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal int masterClientId;
	int lastActor;

	internal Room(string name, RoomOptions options) {
		Name = name ?? Guid.NewGuid().ToString();
		if (options == null) return;
		IsVisible = options.IsVisible;
		PhotonNetwork.Merge(CustomProperties, options.CustomRoomProperties);
	}

	public int PlayerCount => players.Count;

	internal bool Has(PhotonPlayer p) => players.Exists(x => ReferenceEquals(x, p));

	/// <summary>The player enters with the next actor number; the first one in is the master client.</summary>
	internal void Add(PhotonPlayer p) {
		p.ID = ++lastActor;
		players.Add(p);
		if (players.Count == 1) masterClientId = p.ID;
	}

	/// <summary>The player leaves; the master role passes to the lowest actor number left, and an empty room closes.</summary>
	internal void Remove(PhotonPlayer p) {
		players.RemoveAll(x => ReferenceEquals(x, p));
		if (players.Count == 0) PhotonNetwork.rooms.Remove(this);
		else if (p.ID == masterClientId) masterClientId = players.Min(x => x.ID);
	}

	public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false) =>
		PhotonNetwork.Merge(CustomProperties, propertiesToSet);

	public override string ToString() => $"Room: '{Name}' {(IsVisible ? "visible" : "hidden")},{(IsOpen ? "open" : "closed")} {PlayerCount} players";
}

public class PhotonPlayer {
	public int ID { get; internal set; }
	public string NickName { get; set; } = "";
	public bool IsLocal { get; }
	public Hashtable CustomProperties { get; } = new Hashtable();

	public PhotonPlayer(bool isLocal, int actorID, string name) {
		IsLocal = isLocal;
		ID = actorID;
		NickName = name;
	}

	public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false) =>
		PhotonNetwork.Merge(CustomProperties, propertiesToSet);

	/// <summary>The player with this actor number in the current room (or the local player), else null.</summary>
	public static PhotonPlayer Find(int ID) =>
		PhotonNetwork.player.ID == ID ? PhotonNetwork.player : PhotonNetwork.room?.players.FirstOrDefault(p => p.ID == ID);

	public override bool Equals(object o) => o is PhotonPlayer p && p.ID == ID;
	public override int GetHashCode() => ID;
	public override string ToString() => $"#{ID:00} '{NickName}'";
}

public static class PhotonNetwork {
	public const int MAX_VIEW_IDS = 1000;
	public delegate void EventCallback(byte eventCode, object content, int senderId);

	/// <summary>Called with every event that reaches this client (RaiseEvent of another player).</summary>
	public static EventCallback OnEventCall;
	public static bool automaticallySyncScene;
	public static readonly PhotonPlayer player = new PhotonPlayer(true, -1, "");

	/// <summary>The rooms on the (in-process) server, each while someone is in it.</summary>
	internal static readonly List<Room> rooms = new List<Room>();
	static bool offline;
	static Room offlineRoom, onlineRoom;
	static ConnectionState peerState = ConnectionState.Disconnected;
	static ClientState clientState = ClientState.PeerCreated;
	static int lastViewSubId, session;

	public static bool offlineMode {
		get => offline;
		set {
			if (value == offline) return;
			if (value && connected) {
				Debug.LogError("Can't start OFFLINE mode while connected!");
				return;
			}
			offline = value;
			offlineRoom = null;
			player.ID = -1;
			if (!value) return;
			session++; // a connection still under way is dropped
			peerState = ConnectionState.Disconnected;
			clientState = ClientState.Disconnected;
			Send(b => b.OnConnectedToMaster());
		}
	}

	public static bool connected => offline || peerState == ConnectionState.Connected;
	public static bool connectedAndReady => offline ||
		connected && (clientState == ClientState.ConnectedToMaster || clientState == ClientState.Joined);
	public static ConnectionState connectionState => offline ? ConnectionState.Connected : peerState;
	public static ClientState connectionStateDetailed =>
		offline ? (offlineRoom != null ? ClientState.Joined : ClientState.ConnectedToMaster) : clientState;
	public static bool inRoom => connectionStateDetailed == ClientState.Joined;
	public static Room room => offline ? offlineRoom : inRoom ? onlineRoom : null;
	public static bool isMasterClient => offline || room != null && room.masterClientId == player.ID;

	public static string playerName {
		get => player.NickName;
		set => player.NickName = value;
	}

	public static PhotonPlayer[] otherPlayers => room == null ? new PhotonPlayer[0] : room.players.Where(p => !p.IsLocal).ToArray();

	/// <summary>Connects over a few frames (name server, authentication, master server), then sends
	/// OnConnectedToMaster.</summary>
	public static bool ConnectUsingSettings(string gameVersion) {
		if (offline) {
			Debug.LogWarning("ConnectUsingSettings() disabled the offline mode. No longer offline.");
			offlineMode = false;
		}
		if (clientState != ClientState.PeerCreated && clientState != ClientState.Disconnected) {
			Debug.LogWarning($"ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: {clientState}");
			return false;
		}
		peerState = ConnectionState.Connecting;
		Steps(ReachMaster, ClientState.ConnectingToNameServer, ClientState.ConnectedToNameServer, ClientState.Authenticating,
			ClientState.ConnectingToMasterserver);
		return true;
	}

	public static void Disconnect() {
		if (offline) {
			offlineMode = false;
		}
		else if (peerState == ConnectionState.Disconnected) return;
		session++;
		LeaveOnline();
		peerState = ConnectionState.Disconnected;
		clientState = ClientState.Disconnected;
		Send(b => b.OnDisconnectedFromPhoton());
	}

	public static bool CreateRoom(string roomName) => CreateRoom(roomName, null, null);

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby, string[] expectedUsers = null) {
		if (offline) return EnterOfflineRoom("CreateRoom", roomName, roomOptions);
		return Request("CreateRoom", () => {
			if (FindRoom(roomName) != null) Send(b => b.OnPhotonCreateRoomFailed(new object[] { (short)32766, "A game with the specified id already exist." }));
			else Enter(new Room(roomName, roomOptions), true);
		});
	}

	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby, string[] expectedUsers = null) {
		if (offline) return EnterOfflineRoom("JoinOrCreateRoom", roomName, roomOptions);
		if (string.IsNullOrEmpty(roomName)) {
			Debug.LogError("JoinOrCreateRoom failed. A roomname is required. If you don't know one, how will you join?");
			return false;
		}
		return Request("JoinOrCreateRoom", () => {
			Room r = FindRoom(roomName);
			if (r == null) Enter(new Room(roomName, roomOptions), true);
			else if (!r.IsOpen) Send(b => b.OnPhotonJoinRoomFailed(new object[] { (short)32764, "Game closed" }));
			else Enter(r, false);
		});
	}

	/// <summary>Joins a visible, open room, else fails with OnPhotonRandomJoinFailed.</summary>
	public static bool JoinRandomRoom() {
		if (offline) return EnterOfflineRoom("JoinRandomRoom", "offline room", null);
		return Request("JoinRandomRoom", () => {
			Room r = rooms.FirstOrDefault(x => x.IsVisible && x.IsOpen);
			if (r == null) Send(b => b.OnPhotonRandomJoinFailed(new object[] { (short)32760, "No match found" }));
			else Enter(r, false);
		});
	}

	/// <summary>Leaves the room, then returns to the master server over a few frames (OnLeftRoom, then
	/// OnConnectedToMaster).</summary>
	public static bool LeaveRoom(bool becomeInactive = true) {
		if (offline) {
			offlineRoom = null;
			Send(b => b.OnLeftRoom());
			return true;
		}
		if (room == null) {
			Debug.LogWarning($"PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one. State: {connectionStateDetailed}");
			return false;
		}
		LeaveOnline();
		Steps(() => {
			Send(b => b.OnLeftRoom());
			ReachMaster();
		}, ClientState.Leaving, ClientState.ConnectingToMasterserver);
		return true;
	}

	public static void LoadLevel(string levelName) => SceneManager.LoadScene(levelName);

	/// <summary>Events reach the room's other players only, never the sender; offline there are none.</summary>
	public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options) {
		if (!inRoom || eventCode >= 200) {
			Debug.LogWarning("RaiseEvent() failed. Your event is not being sent! Check if your are in a Room and the eventCode must be less than 200 (0..199).");
			return false;
		}
		if (!offline) Debug.Log($"Photon: event {eventCode} ({eventContent ?? "null"}) sent to {otherPlayers.Length} other player(s)");
		return true;
	}

	/// <summary>A view id owned by the local player: actor number * MAX_VIEW_IDS + a counter (1..999).</summary>
	public static int AllocateViewID() {
		lastViewSubId = lastViewSubId % (MAX_VIEW_IDS - 1) + 1;
		return Math.Max(player.ID, 0) * MAX_VIEW_IDS + lastViewSubId;
	}

	static bool EnterOfflineRoom(string op, string roomName, RoomOptions options) {
		if (offlineRoom != null) {
			Debug.LogError($"{op} failed. In offline mode you still have to leave a room to enter another.");
			return false;
		}
		Enter(new Room(roomName, options), true);
		return true;
	}

	/// <summary>A matchmaking request to the master server: the client is Joining for a frame, then the answer comes.</summary>
	static bool Request(string op, Action answer) {
		if (clientState != ClientState.ConnectedToMaster) {
			Debug.LogError($"{op} failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
			return false;
		}
		Steps(() => {
			clientState = ClientState.ConnectedToMaster;
			answer();
		}, ClientState.Joining);
		return true;
	}

	/// <summary>The local player enters the room: offline it is the local room, online one on the server.</summary>
	static void Enter(Room r, bool created) {
		r.Add(player);
		if (offline) offlineRoom = r;
		else {
			if (created) rooms.Add(r);
			onlineRoom = r;
			clientState = ClientState.Joined;
		}
		if (created) Send(b => b.OnCreatedRoom());
		Send(b => b.OnJoinedRoom());
	}

	static void LeaveOnline() {
		onlineRoom?.Remove(player);
		onlineRoom = null;
		player.ID = -1;
	}

	static void ReachMaster() {
		peerState = ConnectionState.Connected;
		clientState = ClientState.ConnectedToMaster;
		Send(b => b.OnConnectedToMaster());
	}

	/// <summary>Goes through the states one a frame, then runs done; a later connect or disconnect drops the rest.</summary>
	static void Steps(Action done, params ClientState[] states) {
		int s = ++session;
		clientState = states[0];
		SdkRunner.Run(Walk(s, done, states));
	}

	static IEnumerator Walk(int s, Action done, ClientState[] states) {
		for (int i = 1; i <= states.Length; i++) {
			yield return null;
			if (s != session) yield break;
			if (i < states.Length) clientState = states[i];
			else done();
		}
	}

	internal static Room FindRoom(string name) => name == null ? null : rooms.FirstOrDefault(r => r.Name == name);

	/// <summary>Back to a fresh, disconnected client with no rooms on the server (for the host between runs).</summary>
	internal static void Reset() {
		session++;
		offline = automaticallySyncScene = false;
		offlineRoom = onlineRoom = null;
		rooms.Clear();
		peerState = ConnectionState.Disconnected;
		clientState = ClientState.PeerCreated;
		player.ID = -1;
		player.NickName = "";
		player.CustomProperties.Clear();
		OnEventCall = null;
		lastViewSubId = 0;
	}

	/// <summary>Sends a PUN callback to every PunBehaviour in the scenes, as PUN's SendMonoMessage does.</summary>
	internal static void Send(Action<Photon.PunBehaviour> callback) {
		foreach (var b in UnityEngine.Object.FindObjectsOfType<Photon.PunBehaviour>()) {
			try { callback(b); }
			catch (Exception e) { Debug.LogError(e); }
		}
	}

	/// <summary>Copies the properties; a null value removes its key, as in PUN.</summary>
	internal static void Merge(Hashtable target, Hashtable props) {
		if (props == null) return;
		foreach (var kv in props) {
			if (kv.Value == null) target.Remove(kv.Key);
			else target[kv.Key] = kv.Value;
		}
	}
}
