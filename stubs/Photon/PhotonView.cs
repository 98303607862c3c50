// Stand-in for Photon PUN's PhotonView and Photon.PunBehaviour (plain C#, no
// server): RPCs to All run the [PunRPC] method on the view's object at once; online every RPC is also
// logged with its method and arguments, as what the room's other players (played by the host) receive.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace Photon {
	/// <summary>Receives PUN's callbacks as overridable methods.</summary>
	public class PunBehaviour : MonoBehaviour {
		public virtual void OnConnectedToMaster() { }
		public virtual void OnJoinedLobby() { }
		public virtual void OnCreatedRoom() { }
		public virtual void OnJoinedRoom() { }
		public virtual void OnLeftRoom() { }
		public virtual void OnDisconnectedFromPhoton() { }
		public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
		public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
		public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
		public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
		public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
	}
}

public class PhotonView : MonoBehaviour {
	public int viewID { get; set; }

	public void RPC(string methodName, PhotonTargets target, params object[] parameters) {
		if (!PhotonNetwork.connected) {
			Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!");
			return;
		}
		if (PhotonNetwork.room == null)
			Debug.LogWarning($"RPCs can only be sent in rooms. Call of \"{methodName}\" gets executed locally only, if at all.");
		bool here = target == PhotonTargets.All || target == PhotonTargets.AllViaServer;
		parameters ??= new object[0];
		if (!PhotonNetwork.offlineMode)
			Debug.Log($"Photon: RPC {methodName}({string.Join(", ", parameters.Select(a => a is string s ? $"\"{s}\"" : a ?? "null"))}) to {target} on view {viewID}");
		if (here) ExecuteRpc(methodName, parameters);
	}

	/// <summary>Calls every [PunRPC] method of that name (any access level) whose parameters fit the arguments,
	/// on each script of this object.</summary>
	internal void ExecuteRpc(string methodName, object[] args) {
		int calls = 0;
		foreach (var script in GetComponents<UnityEngine.MonoBehaviour>()) {
			var done = new HashSet<MethodInfo>();
			for (var t = script.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType) {
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != methodName || !m.IsDefined(typeof(PunRPC), true) || !Fits(m.GetParameters(), args)) continue;
					if (!done.Add(m.GetBaseDefinition())) continue;
					calls++;
					try { m.Invoke(script, args); }
					catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
				}
			}
		}
		if (calls == 0)
			Debug.LogError($"PhotonView with ID {viewID} has no method \"{methodName}\" marked with the [PunRPC] property that takes {args.Length} argument(s): {string.Join(", ", args.Select(a => a?.GetType().Name ?? "null"))}");
	}

	static bool Fits(ParameterInfo[] ps, object[] args) =>
		ps.Length == args.Length && ps.Select((p, i) => args[i] == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok);

	public override string ToString() => $"View ({viewID}) on {(this ? gameObject.name : "destroyed")}";
}
