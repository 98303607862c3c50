// Stand-in for Unity's UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode) and AsyncOperation
// (plain C#, no engine). Scenes are builders the driving program registers (SceneManager.Register). Loading
// destroys the previous scene's objects (not DontDestroyOnLoad ones), runs the builder, then sends Awake/OnEnable
// to what it built (so fields it set are in place, as when a scene loads), raises sceneLoaded, and the first time
// runs the [RuntimeInitializeOnLoadMethod] methods.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode { Single }

	public struct Scene {
		internal readonly int handle;
		internal Scene(int handle, string name) { this.handle = handle; this.name = name; }
		public string name { get; }
		public override string ToString() => name;
	}

	public static class SceneManager {
		static readonly List<(string name, Action build)> scenes = new();
		static readonly List<AsyncOperation> pending = new();
		internal static Scene active = new Scene(1, "");
		static int lastHandle = 1;
		static bool initialized;
		internal static bool building;
		internal static readonly List<Component> deferred = new();

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		/// <summary>Host-only: the scene <paramref name="name"/> is made by <paramref name="build"/>, which creates its objects.</summary>
		public static void Register(string name, Action build) {
			int i = scenes.FindIndex(s => s.name == name);
			if (i >= 0) scenes[i] = (name, build); else scenes.Add((name, build));
		}

		public static Scene GetActiveScene() => active;

		public static void LoadScene(string sceneName) { int i = Index(sceneName); if (i >= 0) Load(i); }
		/// <summary>Loads at the start of the next frame once allowSceneActivation is true.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName) { int i = Index(sceneName); return i < 0 ? null : Queue(i); }

		static int Index(string name) {
			int i = scenes.FindIndex(s => s.name == name);
			if (i < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
			return i;
		}
		static AsyncOperation Queue(int i) {
			var op = new AsyncOperation { sceneIndex = i };
			pending.Add(op);
			return op;
		}

		internal static void Pump() {
			foreach (AsyncOperation op in pending.ToArray()) {
				if (!op.allowSceneActivation) continue;
				pending.Remove(op);
				Load(op.sceneIndex);
				op.isDone = true;
			}
		}

		static void Load(int index) {
			foreach (GameObject g in GameObject.all.ToArray())
				if (!g.destroyed && g.transform.parent is null && g.sceneId != GameObject.Kept && g.sceneId != GameObject.Asset) Loop.Kill(g);
			var (name, build) = scenes[index];
			active = new Scene(++lastHandle, name);
			Time.levelLoadTime = Time.time;
			building = true;
			try { build(); } catch (Exception e) { Debug.LogException(e); } finally { building = false; }
			Component[] built = deferred.ToArray();
			deferred.Clear();
			foreach (Component c in built) if (!c.destroyed && !c.gameObject.isAsset && c.gameObject.activeInHierarchy) Loop.Wake(c);
			if (sceneLoaded != null)
				foreach (UnityAction<Scene, LoadSceneMode> d in sceneLoaded.GetInvocationList())
					try { d(active, LoadSceneMode.Single); } catch (Exception e) { Debug.LogException(e); }
			if (!initialized) { initialized = true; RunInitializers(); }
		}

		static void RunInitializers() {
			foreach (Assembly a in Loop.ScriptAssemblies()) {
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
				foreach (Type t in types) {
					if (t.ContainsGenericParameters) continue;
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (!m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)) || m.GetParameters().Length != 0) continue;
						try { m.Invoke(null, null); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
					}
				}
			}
		}

		internal static void Reset() {
			scenes.Clear(); pending.Clear(); deferred.Clear();
			sceneLoaded = null;
			active = new Scene(++lastHandle, "");
			initialized = building = false;
		}
	}
}

namespace UnityEngine {
	public class AsyncOperation : YieldInstruction {
		internal int sceneIndex;
		public bool isDone { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}
}
