// Stand-in for Unity's UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode) and AsyncOperation
// (plain C#, no engine). Scenes are builders the driving program registers (SceneManager.Register); their build
// index is the order of registration. Loading destroys the previous scene's objects (not DontDestroyOnLoad ones),
// runs the builder, then sends Awake/OnEnable to what it built (so fields it set are in place, as when a scene
// loads), raises sceneLoaded, and the first time runs the [RuntimeInitializeOnLoadMethod] methods.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode { Single, Additive }

	public struct Scene {
		internal readonly int handle;
		internal Scene(int handle, string name, int buildIndex) { this.handle = handle; this.name = name; this.buildIndex = buildIndex; }
		public string name { get; }
		public int buildIndex { get; }
		public override string ToString() => name;
	}

	public static class SceneManager {
		static readonly List<(string name, Action build)> scenes = new();
		static readonly List<AsyncOperation> pending = new();
		internal static Scene active = new Scene(1, "", -1);
		static int lastHandle = 1;
		static bool beforeDone, afterDone;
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
		public static void LoadScene(int sceneBuildIndex) { if (Valid(sceneBuildIndex)) Load(sceneBuildIndex); }
		/// <summary>Loads at the start of the next frame once allowSceneActivation is true; progress stays 0.9 until then.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName) { int i = Index(sceneName); return i < 0 ? null : Queue(i); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Valid(sceneBuildIndex) ? Queue(sceneBuildIndex) : null;

		static int Index(string name) {
			int i = scenes.FindIndex(s => s.name == name);
			if (i < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
			return i;
		}
		static bool Valid(int i) {
			if (i >= 0 && i < scenes.Count) return true;
			Debug.LogError("Cannot load scene: Invalid scene with build index " + i);
			return false;
		}
		static AsyncOperation Queue(int i) {
			var op = new AsyncOperation { sceneIndex = i };
			pending.Add(op);
			return op;
		}

		internal static void Pump() {
			foreach (AsyncOperation op in pending.ToArray()) {
				if (!op.allowSceneActivation) { op.progress = 0.9f; continue; }
				pending.Remove(op);
				Load(op.sceneIndex);
				op.Complete();
			}
		}

		static void Load(int index) {
			if (!beforeDone) { beforeDone = true; RunInitializers(RuntimeInitializeLoadType.BeforeSceneLoad); }
			foreach (GameObject g in GameObject.all.ToArray())
				if (!g.destroyed && g.transform.parent is null && g.sceneId != GameObject.Kept && g.sceneId != GameObject.Asset) Loop.Kill(g);
			var (name, build) = scenes[index];
			active = new Scene(++lastHandle, name, index);
			Time.levelLoadTime = Time.time;
			building = true;
			try { build(); } catch (Exception e) { Debug.LogException(e); } finally { building = false; }
			Component[] built = deferred.ToArray();
			deferred.Clear();
			foreach (Component c in built) if (!c.destroyed && !c.gameObject.isAsset && c.gameObject.activeInHierarchy) Loop.Wake(c);
			if (sceneLoaded != null)
				foreach (UnityAction<Scene, LoadSceneMode> d in sceneLoaded.GetInvocationList())
					try { d(active, LoadSceneMode.Single); } catch (Exception e) { Debug.LogException(e); }
			if (!afterDone) { afterDone = true; RunInitializers(RuntimeInitializeLoadType.AfterSceneLoad); }
		}

		static void RunInitializers(RuntimeInitializeLoadType when) {
			foreach (Assembly a in Loop.ScriptAssemblies()) {
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
				foreach (Type t in types) {
					if (t.ContainsGenericParameters) continue;
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						var at = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
						if (at == null || at.loadType != when || m.GetParameters().Length != 0) continue;
						try { m.Invoke(null, null); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
					}
				}
			}
		}

		internal static Scene SceneOf(int id) =>
			id == active.handle ? active : id == GameObject.Kept ? new Scene(id, "DontDestroyOnLoad", -1) : id == GameObject.Asset ? default : new Scene(id, "", -1);

		internal static void Reset() {
			scenes.Clear(); pending.Clear(); deferred.Clear();
			sceneLoaded = null;
			active = new Scene(++lastHandle, "", -1);
			beforeDone = afterDone = building = false;
		}
	}
}

namespace UnityEngine {
	public class AsyncOperation : YieldInstruction {
		internal int sceneIndex;
		public bool isDone { get; private set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
		internal void Complete() { isDone = true; progress = 1; }
	}
}
