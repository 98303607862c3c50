// Stand-in for Unity's player loop (plain C#, no engine): MonoBehaviour coroutines and Invoke, Time, the yield
// instructions, messages sent by name through reflection, and Host, with which the driving program runs frames.
// A frame: Time and Input advance, a pending async scene load completes, Start for new scripts, the mouse messages
// (OnMouseEnter/Over/Exit/Down/Up to Host.hover's scripts), Update, due Invokes, coroutines,
// LateUpdate, then the destroys that are due. An exception in a message or coroutine is logged and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	/// <summary>The driving program's handle on the engine (host-only API).</summary>
	public static class Host {
		/// <summary>The object under the mouse: it gets the OnMouse* messages and answers Physics.Raycast.</summary>
		public static GameObject hover;
		/// <summary>The world point under the mouse (RaycastHit.point).</summary>
		public static Vector3 hoverPoint;
		/// <summary>Whether the pointer is on UI (EventSystem.IsPointerOverGameObject).</summary>
		public static bool pointerOverUI;
		/// <summary>Every line Debug.Log* wrote (also written to standard output).</summary>
		public static readonly List<string> log = new();

		public static void Frame() => Loop.Frame();
		public static void Frames(int n) { for (int i = 0; i < n; i++) Loop.Frame(); }
		/// <summary>Destroys every scene and DontDestroyOnLoad object (assets stay alive, as they do in a player, though
		/// they are no longer registered: scripts may have cached them), forgets registered scenes and resources,
		/// resets Time, Input, the hover state and the analytics events; [RuntimeInitializeOnLoadMethod]s run again after the next first load.</summary>
		public static void Reset() => Loop.Reset();
	}

	public static class Time {
		internal const float step = 1f / 60;
		internal static float levelLoadTime;
		public static float deltaTime { get; private set; } = step;
		public static float unscaledDeltaTime { get; private set; } = step;
		public static float time { get; private set; }
		public static float timeSinceLevelLoad => time - levelLoadTime;
		public static float timeScale { get; set; } = 1;
		public static int frameCount { get; private set; }

		internal static void Advance() {
			frameCount++;
			unscaledDeltaTime = step;
			deltaTime = step * timeScale;
			time += deltaTime;
		}
		internal static void Reset() { frameCount = 0; time = levelLoadTime = 0; timeScale = 1; deltaTime = unscaledDeltaTime = step; }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new();
		internal IEnumerator root;
		internal string method;
		internal bool done;
		internal object wait;
		internal int frame;
		internal float until;
	}

	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine(IEnumerator routine) => Loop.StartCoroutine(this, routine, null);
		/// <summary>Only coroutines started this way can be stopped by name.</summary>
		public Coroutine StartCoroutine(string methodName, object value = null) {
			if (Loop.Method(GetType(), methodName).m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Loop.StartCoroutine(this, Loop.Send(this, methodName, value) as IEnumerator, methodName);
		}
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in Loop.coroutines) if (c.owner == this && c.root == routine) c.done = true; }
		public void StopCoroutine(string methodName) { foreach (Coroutine c in Loop.coroutines) if (c.owner == this && c.method == methodName) c.done = true; }
		public void StopAllCoroutines() { foreach (Coroutine c in Loop.coroutines) if (c.owner == this) c.done = true; }

		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);
		/// <summary>Calls the method after <paramref name="time"/> seconds, then every <paramref name="repeatRate"/> seconds.</summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			if (Loop.Method(GetType(), methodName).m == null) { Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called."); return; }
			Loop.invokes.Add(new Loop.Invocation { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
		}
	}

	internal static class Loop {
		internal sealed class Invocation {
			internal MonoBehaviour owner;
			internal string method;
			internal float due, rate;
			internal bool cancelled;
		}
		const float eps = 1e-4f;
		internal static readonly List<(Object o, float due)> destroyQueue = new();
		internal static readonly List<Coroutine> coroutines = new();
		internal static readonly List<Invocation> invokes = new();
		static readonly List<MonoBehaviour> pendingStart = new();
		static readonly Dictionary<(Type, string), (MethodInfo m, int args)> methods = new();
		static GameObject lastHover, pressed;

		internal static void Frame() {
			Time.Advance();
			Input.Advance();
			SceneManager.Pump();
			RunStarts();
			MouseMessages();
			Broadcast("Update");
			RunInvokes();
			RunCoroutines();
			Broadcast("LateUpdate");
			for (int i = 0; i < destroyQueue.Count; i++) {
				if (destroyQueue[i].due > Time.time + eps) continue;
				Object o = destroyQueue[i].o;
				destroyQueue.RemoveAt(i--);
				Kill(o);
			}
		}

		/// <summary>A message method by name (any access level, declared on the type or a base), with its parameter count.</summary>
		internal static (MethodInfo m, int args) Method(Type type, string name) {
			if (methods.TryGetValue((type, name), out var r)) return r;
			for (Type t = type; t != null && r.m == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) { r = (m, m.GetParameters().Length); break; }
			return methods[(type, name)] = r;
		}

		/// <summary>Calls the named method if the target has one; an exception in it is logged.</summary>
		internal static object Send(object target, string name, object arg = null) {
			var (m, n) = Method(target.GetType(), name);
			if (m == null) return null;
			try { return m.Invoke(target, n == 0 ? null : new[] { arg }); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); } catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		/// <summary>Awake once, then OnEnable when the behaviour is enabled on an active object.</summary>
		internal static void Wake(Component c) {
			if (SceneManager.building) { SceneManager.deferred.Add(c); return; }
			if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
			if (c is Behaviour b && b.enabledField && !b.enableSent && !c.destroyed && c.gameObject.activeInHierarchy) {
				b.enableSent = true;
				Send(c, "OnEnable");
				if (c is MonoBehaviour m && !m.started) pendingStart.Add(m);
			}
		}

		/// <summary>Awake then OnEnable, as a ScriptableObject gets them when it is made or loaded.</summary>
		internal static void Wake(ScriptableObject so) { Send(so, "Awake"); Send(so, "OnEnable"); }

		/// <summary>OnDisable, if OnEnable was sent.</summary>
		internal static void Disable(Component c) {
			if (c is Behaviour b && b.enableSent) { b.enableSent = false; Send(c, "OnDisable"); }
		}

		static void RunStarts() {
			for (int pass = 0; pass < 10 && pendingStart.Count > 0; pass++) {
				MonoBehaviour[] todo = pendingStart.ToArray();
				pendingStart.Clear();
				foreach (MonoBehaviour m in todo) {
					if (m.started || !m.isActiveAndEnabled || m.gameObject.isAsset) continue;
					m.started = true;
					if (Send(m, "Start") is IEnumerator e) m.StartCoroutine(e);
				}
			}
		}

		static void Broadcast(string message) {
			foreach (GameObject g in GameObject.all.ToArray()) {
				if (g.destroyed || !g.activeInHierarchy || g.isAsset) continue;
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour m && m.started && m.enabledField && !m.destroyed && g.activeInHierarchy) Send(m, message);
			}
		}

		static void SendAll(GameObject g, string message) {
			foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour m && m.isActiveAndEnabled) Send(m, message);
		}

		static void MouseMessages() {
			GameObject h = Host.hover;
			if (!h || h.isAsset || !h.activeInHierarchy) h = null;
			if (lastHover != h) {
				if (lastHover) SendAll(lastHover, "OnMouseExit");
				if (h) SendAll(h, "OnMouseEnter");
				lastHover = h;
			}
			if (h) SendAll(h, "OnMouseOver");
			if (h && Input.GetMouseButtonDown(0)) { pressed = h; SendAll(h, "OnMouseDown"); }
			if (Input.GetMouseButtonUp(0)) {
				if (pressed) SendAll(pressed, "OnMouseUp");
				pressed = null;
			}
		}

		static void RunInvokes() {
			foreach (Invocation i in invokes.ToArray()) {
				if (i.cancelled) continue;
				if (i.owner.destroyed) { i.cancelled = true; continue; }
				if (i.due > Time.time + eps) continue;
				if (i.rate > 0) i.due += i.rate; else i.cancelled = true;
				Send(i.owner, i.method);
			}
			invokes.RemoveAll(i => i.cancelled);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator e, string method) {
			if (e == null) return null;
			if (owner.destroyed || !owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, root = e, method = method };
			co.stack.Push(e);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		/// <summary>Runs the coroutine to its next wait; a yielded IEnumerator runs nested.</summary>
		static void Step(Coroutine co) {
			while (!co.done) {
				IEnumerator e = co.stack.Peek();
				bool more;
				try { more = e.MoveNext(); } catch (Exception ex) { Debug.LogException(ex); co.done = true; return; }
				if (co.done) return;
				if (!more) {
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator inner) { co.stack.Push(inner); continue; }
				co.wait = y;
				co.frame = Time.frameCount;
				if (y is WaitForSeconds w) co.until = Time.time + w.seconds;
				return;
			}
		}

		static void RunCoroutines() {
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				if (co.frame >= Time.frameCount) continue;
				bool ready = co.wait switch {
					WaitForSeconds => co.until <= Time.time + eps,
					Coroutine c => c.done,
					AsyncOperation a => a.isDone,
					_ => true
				};
				if (ready) Step(co);
			}
			// One waiting on a coroutine that ended during this pass goes on in the same frame.
			for (bool again = true; again;) {
				again = false;
				foreach (Coroutine co in coroutines.ToArray())
					if (!co.done && co.wait is Coroutine c && c.done && co.frame < Time.frameCount && !co.owner.destroyed && co.owner.gameObject.activeInHierarchy) { Step(co); again = true; }
			}
			coroutines.RemoveAll(c => c.done);
		}

		/// <summary>Destroys now: OnDisable and OnDestroy for live scripts, children first removed with their parent.</summary>
		internal static void Kill(Object o) {
			if (o is null || o.destroyed) return;
			switch (o) {
				case GameObject g:
					bool live = !g.isAsset;
					if (live && g.activeInHierarchy) g.Deactivate();
					KillTree(g, live);
					g.transform.Detach();
					break;
				case Transform:
					Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
					break;
				case Component c:
					Disable(c);
					if (c is MonoBehaviour m) m.StopAllCoroutines();
					if (c.awoken) Send(c, "OnDestroy");
					c.destroyed = true;
					c.gameObject.components.Remove(c);
					break;
				default:
					o.destroyed = true;
					if (o is ScriptableObject) { Send(o, "OnDisable"); Send(o, "OnDestroy"); }
					break;
			}
		}

		static void KillTree(GameObject g, bool live) {
			foreach (Transform ch in g.transform.children.ToArray()) KillTree(ch.gameObject, live);
			foreach (Component c in g.components.ToArray()) {
				if (live && c.awoken) Send(c, "OnDestroy");
				c.destroyed = true;
			}
			g.destroyed = true;
			GameObject.all.Remove(g);
		}

		/// <summary>The engine and the loaded assemblies that use it, with the ones they reference that use it (the game's,
		/// even before the program touched one of its classes).</summary>
		internal static List<Assembly> ScriptAssemblies() {
			string engine = typeof(Object).Assembly.GetName().Name;
			bool Uses(Assembly a) => Array.Exists(a.GetReferencedAssemblies(), n => n.Name == engine);
			var r = new List<Assembly> { typeof(Object).Assembly };
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				if (a.IsDynamic || !Uses(a)) continue;
				if (!r.Contains(a)) r.Add(a);
				foreach (AssemblyName n in a.GetReferencedAssemblies()) {
					try { Assembly x = Assembly.Load(n); if (!r.Contains(x) && Uses(x)) r.Add(x); } catch (Exception e) when (e is IOException or BadImageFormatException) { }
				}
			}
			return r;
		}

		internal static void Reset() {
			foreach (GameObject g in GameObject.all.ToArray()) if (!g.destroyed && g.transform.parent is null && !g.isAsset) Kill(g);
			GameObject.all.Clear();
			coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); pendingStart.Clear();
			lastHover = pressed = null;
			Host.hover = null; Host.hoverPoint = Vector3.zero; Host.pointerOverUI = false;
			Time.Reset();
			Input.Reset();
			SceneManager.Reset();
			Resources.Reset();
			UnityEngine.Analytics.Analytics.events.Clear();
		}
	}
}
