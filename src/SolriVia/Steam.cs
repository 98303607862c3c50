using System.Collections.Generic;
using System.Linq;
using Facepunch.Steamworks;
using UnityEngine;
namespace SolriVia {
/// <summary>
/// The Facepunch.Steamworks client, made once at start-up. When Steam is running, a hidden object
/// that survives scene loads pumps its callbacks every frame and shuts it down on exit.
/// </summary>
public class Steam : MonoBehaviour {
	/// <summary>
	/// Steam app id, the same as CustomMapManager's WorkshopAppId.
	/// </summary>
	private const uint appId = 0u;
	internal static Client client { get; private set; }
	internal static bool connected => client != null && client.IsValid;
	/// <summary>
	/// The local user's Steam id, 0 while not connected.
	/// </summary>
	internal static ulong userId => connected ? client.SteamId : 0;
	[RuntimeInitializeOnLoadMethod]
	private static void Init() {
		if (client != null)
			return;
		client = new Client(appId);
		if (!connected) {
			Debug.Log("Steam is not running; Steam features are off");
			return;
		}
		var go = new GameObject("[Steam]");
		DontDestroyOnLoad(go);
		go.AddComponent<Steam>();
	}
	private void Update() {
		if (connected)
			client.Update();
	}
	private void OnDestroy() {
		client?.Dispose();
		client = null;
	}
	/// <summary>
	/// Friends playing this game now; none while not connected.
	/// </summary>
	internal static IEnumerable<SteamFriend> FriendsInThisGame() {
		return connected ? client.Friends.AllFriends.Where(f => f.IsPlayingThisGame) : Enumerable.Empty<SteamFriend>();
	}
}
}
