// Host-only companion of the Photon PUN stand-in (no PUN counterpart): plays the other player of this process's
// rooms, so that the game's online code meets an opponent. The peer hosts a room, joins the local player's room,
// raises events, sends RPCs and leaves; what it sends reaches the local client.
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonPeer {
	/// <summary>The remote player played by the host, while it is in a room; else null.</summary>
	public static PhotonPlayer player { get; private set; }

	static Room room => player == null ? null : PhotonNetwork.rooms.Find(r => r.Has(player));

	/// <summary>A remote player named <paramref name="name"/> joins the local player's (online) room if it is open:
	/// OnPhotonPlayerConnected. Returns that player, or null when it can't join.</summary>
	public static PhotonPlayer Join(string name) {
		Room r = PhotonNetwork.offlineMode ? null : PhotonNetwork.room;
		if (r == null || !r.IsOpen) {
			Debug.LogWarning(r == null ? "PhotonPeer.Join: the local player is in no online room." : $"PhotonPeer.Join: {r} can't be joined.");
			return null;
		}
		Enter(r, name);
		Debug.Log($"Photon: {player} joined {r}");
		PhotonNetwork.Send(b => b.OnPhotonPlayerConnected(player));
		return player;
	}

	/// <summary>A remote player named <paramref name="name"/> makes a room (open, for any number of players) with these
	/// custom properties and is its master client; the local player can then find it with JoinRandomRoom (if visible)
	/// or JoinOrCreateRoom (by name). Returns null when a room of that name exists.</summary>
	public static Room Host(string name, string roomName = null, Hashtable properties = null, bool visible = true) {
		if (PhotonNetwork.FindRoom(roomName) != null) {
			Debug.LogWarning($"PhotonPeer.Host: a room named '{roomName}' exists.");
			return null;
		}
		var r = new Room(roomName, new RoomOptions { IsVisible = visible, CustomRoomProperties = properties });
		PhotonNetwork.rooms.Add(r);
		Enter(r, name);
		Debug.Log($"Photon: {player} created {r}");
		return r;
	}

	/// <summary>The peer raises an event: it reaches the local client's OnEventCall (never the peer itself).</summary>
	public static void RaiseEvent(byte eventCode, object content) {
		if (!WithLocal("RaiseEvent")) return;
		Debug.Log($"Photon: {player} raised event {eventCode} ({content ?? "null"})");
		PhotonNetwork.OnEventCall?.Invoke(eventCode, content, player.ID);
	}

	/// <summary>The peer is ready to start: event 0 with no content, as the multiplayer panel raises it.</summary>
	public static void Ready() => RaiseEvent(0, null);

	/// <summary>The peer's RPC reaches the local client: the [PunRPC] method runs on that view's object.</summary>
	public static void RPC(PhotonView view, string methodName, params object[] parameters) {
		if (!WithLocal("RPC")) return;
		Debug.Log($"Photon: {player} sent RPC {methodName} to view {view.viewID}");
		view.ExecuteRpc(methodName, parameters ?? new object[0]);
	}

	/// <summary>The peer leaves its room: OnPhotonPlayerDisconnected when the local player is in it.</summary>
	public static void Leave() {
		Room r = room;
		if (r == null) {
			Debug.LogWarning("PhotonPeer.Leave: the peer is in no room.");
			return;
		}
		PhotonPlayer p = player;
		player = null;
		r.Remove(p);
		Debug.Log($"Photon: {p} left {r}");
		if (PhotonNetwork.room == r) PhotonNetwork.Send(b => b.OnPhotonPlayerDisconnected(p));
	}

	/// <summary>Back to a fresh, disconnected client, with no rooms and no peer (between test runs).</summary>
	public static void Reset() {
		player = null;
		PhotonNetwork.Reset();
	}

	static void Enter(Room r, string name) {
		player = new PhotonPlayer(false, 0, name);
		r.Add(player);
	}

	static bool WithLocal(string op) {
		if (room != null && !PhotonNetwork.offlineMode && PhotonNetwork.room == room) return true;
		Debug.LogWarning($"PhotonPeer.{op}: the peer and the local player are not in one room.");
		return false;
	}
}
