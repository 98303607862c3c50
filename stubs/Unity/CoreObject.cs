// Stand-in for Unity's UnityEngine.Object, Component, Behaviour, GameObject and ScriptableObject (MonoBehaviour is in CoreLoop.cs)
// (plain C#, no engine): the object model, active state, component lookup, Destroy and Instantiate.
// Instantiate copies a GameObject hierarchy with its components; a field is copied when it is public or
// [SerializeField] (every field of an engine-side class), not static or [NonSerialized], and its type is one
// Unity serializes: primitives, enums, strings, structs, engine objects, arrays and List<> of these, and
// [Serializable] classes (copied deep). References to objects inside the copied hierarchy point at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		string _name;
		static int nextId;
		readonly int id = ++nextId;

		public string name {
			get => this is Component c && c.gameObject is not null ? c.gameObject.name : _name;
			set { if (this is Component c && c.gameObject is not null) c.gameObject.name = value; else _name = value; }
		}
		public override string ToString() => (name ?? "") + " (" + GetType().FullName + ")";

		public static implicit operator bool(Object o) => o is not null && !o.destroyed;
		public static bool operator ==(Object a, Object b) => (a is null || a.destroyed) ? (b is null || b.destroyed) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object ob ? this == ob : o is null && destroyed;
		public override int GetHashCode() => id;

		/// <summary>Takes effect at the end of the frame in which <paramref name="t"/> seconds have passed.</summary>
		public static void Destroy(Object o, float t = 0) { if (o is not null) Loop.destroyQueue.Add((o, Time.time + t)); }
		public static void DestroyImmediate(Object o) => Loop.Kill(o);

		/// <summary>Keeps a root object (and its children) through scene loads; other objects only get a warning, as in Unity.</summary>
		public static void DontDestroyOnLoad(Object o) {
			GameObject g = o as GameObject ?? (o as Component)?.gameObject;
			if (!g || g.isAsset) return;
			if (g.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
			g.sceneId = GameObject.Kept;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null, Quaternion.identity);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, Quaternion.identity);
		public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object => (T)Clone(original, parent, instantiateInWorldSpace, null, Quaternion.identity);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, false, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, false, position, rotation);

		public static T FindObjectOfType<T>() where T : Object { T[] a = FindObjectsOfType<T>(); return a.Length > 0 ? a[0] : null; }
		public static T[] FindObjectsOfType<T>() where T : Object => Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
		/// <summary>Active objects of the loaded scenes (and DontDestroyOnLoad), not assets.</summary>
		public static Object[] FindObjectsOfType(Type t) {
			var r = new List<Object>();
			foreach (GameObject g in GameObject.all.ToArray()) {
				if (g.destroyed || g.isAsset || !g.activeInHierarchy) continue;
				if (t.IsInstanceOfType(g)) r.Add(g);
				foreach (Component c in g.components) if (!c.destroyed && t.IsInstanceOfType(c)) r.Add(c);
			}
			return r.ToArray();
		}

		static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion rot) {
			if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (original is not GameObject && original is not Component) {
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				map[original] = copy;
				Copier.CopyFields(original, copy, map, 0);
				copy.name = original.name + "(Clone)";
				if (copy is ScriptableObject so) Loop.Wake(so);
				return copy;
			}
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			GameObject root = Copier.CopyTree(src, null, map);
			foreach (KeyValuePair<object, object> p in map)
				if (p.Key is Component c && c is not Transform) Copier.CopyFields(c, p.Value, map, 0);
			root.name = src.name + "(Clone)";
			Transform t = root.transform;
			if (parent == null || worldStays) { t.localPosition = src.transform.position; t.localRotation = src.transform.rotation; }
			if (parent != null) t.Attach(parent, worldStays);
			if (pos != null) { t.position = pos.Value; t.rotation = rot; }
			if (!root.isAsset && root.activeInHierarchy) root.Activate();
			return (Object)map[original];
		}
	}

	/// <summary>The copying behind Instantiate (see the file header for which fields are copied).</summary>
	static class Copier {
		static readonly Dictionary<Type, FieldInfo[]> fields = new();
		static readonly Dictionary<Type, bool> copyable = new();

		internal static GameObject CopyTree(GameObject s, Transform parent, Dictionary<object, object> map) {
			var d = new GameObject(s.name, s.transform.GetType());
			d.tag = s.tag; d.layer = s.layer; d.activeSelf = s.activeSelf;
			map[s] = d; map[s.transform] = d.transform;
			d.transform.CopyLocal(s.transform);
			if (parent != null) d.transform.Attach(parent, false);
			foreach (Component c in s.components) {
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = d;
				d.components.Add(n);
				if (c is Behaviour b) ((Behaviour)n).enabledField = b.enabledField;
				map[c] = n;
			}
			foreach (Transform ch in s.transform.children.ToArray()) CopyTree(ch.gameObject, d.transform, map);
			return d;
		}

		internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth) {
			foreach (FieldInfo f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map, depth));
		}

		/// <summary>The serialized fields of a type, below the engine's base classes.</summary>
		internal static FieldInfo[] Fields(Type type) {
			if (fields.TryGetValue(type, out FieldInfo[] r)) return r;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
				&& t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsLiteral && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Object).Assembly)
						&& Copyable(f.FieldType)) list.Add(f);
			}
			return fields[type] = list.ToArray();
		}

		internal static bool Copyable(Type t) {
			if (copyable.TryGetValue(t, out bool r)) return r;
			copyable[t] = false;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) r = true;
			else if (t.IsArray) r = t.GetArrayRank() == 1 && Copyable(t.GetElementType());
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) r = Copyable(t.GetGenericArguments()[0]);
			else if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericTypeDefinition || t == typeof(object)) r = false;
			else r = t.IsValueType || t.Assembly == typeof(Object).Assembly || (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly);
			return copyable[t] = r;
		}

		static object Copy(object v, Dictionary<object, object> map, int depth) {
			switch (v) {
				case null: return null;
				case Object o: return map.TryGetValue(o, out object m) ? m : o;
				case string or ValueType: return v;
				case Array a: {
					Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, depth), i);
					return n;
				}
				case IList l when v.GetType().IsGenericType: {
					var n = (IList)Activator.CreateInstance(v.GetType());
					foreach (object e in l) n.Add(Copy(e, map, depth));
					return n;
				}
			}
			if (depth > 10) return null;
			object c = New(v.GetType());
			CopyFields(v, c, map, depth + 1);
			return c;
		}

		internal static object New(Type t) {
			try { return Activator.CreateInstance(t, true); } catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}
	}

	public class Component : Object {
		internal bool awoken, started;
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public bool CompareTag(string t) => gameObject.CompareTag(t);
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObject.GetComponentsInParent<T>(includeInactive);
	}

	public class Behaviour : Component {
		internal bool enabledField = true, enableSent;
		public bool enabled {
			get => enabledField;
			set {
				if (enabledField == value) return;
				enabledField = value;
				if (destroyed || gameObject == null || gameObject.isAsset || !gameObject.activeInHierarchy) return;
				if (value) Loop.Wake(this);
				else Loop.Disable(this);
			}
		}
		public bool isActiveAndEnabled => enabledField && !destroyed && gameObject.activeInHierarchy;
	}

	public class ScriptableObject : Object {
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		public static ScriptableObject CreateInstance(Type t) {
			var so = (ScriptableObject)Activator.CreateInstance(t, true);
			so.name = "";
			Loop.Wake(so);
			return so;
		}
	}

	public sealed class GameObject : Object {
		/// <summary>Scene ids of roots: assets (prefabs) and DontDestroyOnLoad objects.</summary>
		internal const int Asset = -2, Kept = -1;
		internal static readonly List<GameObject> all = new();
		internal readonly List<Component> components = new();
		internal int sceneId;
		internal bool activeSelfField = true;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, Array.Empty<Type>()) { }
		public GameObject(string name, params Type[] components) {
			this.name = name;
			sceneId = SceneManager.active.handle;
			all.Add(this);
			Type tt = Array.Find(components, t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
			transform = (Transform)Activator.CreateInstance(tt, true);
			transform.gameObject = this;
			this.components.Add(transform);
			foreach (Type t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		/// <summary>Host-only: a root object that is an asset: in no scene, gets no messages, survives scene loads.</summary>
		public static GameObject CreatePrefab(string name) {
			var g = new GameObject(name);
			g.sceneId = Asset;
			return g;
		}

		public Transform transform { get; private set; }
		/// <summary>
		/// This stub takes any string as a tag; Unity throws when the tag is not defined in the Tag
		/// Manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// This stub takes any int as a layer; Unity accepts only layers 0 to 31 and logs an error
		/// for others.
		/// </summary>
		public int layer { get; set; }
		internal bool isAsset => transform.root.gameObject.sceneId == Asset;
		public GameObject gameObject => this;

		public bool activeSelf { get => activeSelfField; internal set => activeSelfField = value; }
		public bool activeInHierarchy => activeSelfField && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) {
			if (activeSelfField == value) return;
			bool was = activeInHierarchy;
			activeSelfField = value;
			if (destroyed || isAsset || was == activeInHierarchy) return;
			if (value) Activate(); else Deactivate();
		}
		public bool CompareTag(string t) => tag == t;

		/// <summary>Awake and OnEnable for components of this now-active object and its active children.</summary>
		internal void Activate() {
			foreach (Component c in components.ToArray()) if (!destroyed && activeInHierarchy) Loop.Wake(c);
			foreach (Transform ch in transform.children.ToArray()) if (ch.gameObject.activeSelfField) ch.gameObject.Activate();
		}
		internal void Deactivate() {
			foreach (Component c in components.ToArray()) {
				Loop.Disable(c);
				if (c is MonoBehaviour m) m.StopAllCoroutines();
			}
			foreach (Transform ch in transform.children.ToArray()) if (ch.gameObject.activeSelfField) ch.gameObject.Deactivate();
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type t) {
			if (typeof(Transform).IsAssignableFrom(t)) {
				if (!t.IsInstanceOfType(transform)) transform = transform.Replace((Transform)Activator.CreateInstance(t, true));
				return transform;
			}
			var c = (Component)Activator.CreateInstance(t, true);
			c.gameObject = this;
			components.Add(c);
			if (!isAsset && activeInHierarchy) Loop.Wake(c);
			return c;
		}
		internal void SetTransform(Transform t) { components[0] = transform = t; }

		public T GetComponent<T>() { foreach (Component c in components) if (c is T r && !c.destroyed) return r; return default; }
		public Component GetComponent(Type t) { foreach (Component c in components) if (t.IsInstanceOfType(c) && !c.destroyed) return c; return null; }
		public T[] GetComponents<T>() { var r = new List<T>(); Collect(r, false, false); return r.ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { T[] a = GetComponentsInChildren<T>(includeInactive); return a.Length > 0 ? a[0] : default; }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { var r = new List<T>(); Collect(r, true, includeInactive); return r.ToArray(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) {
			var r = new List<T>();
			for (Transform t = transform; t != null; t = t.parent) if (includeInactive || t.gameObject.activeInHierarchy) r.AddRange(t.gameObject.GetComponents<T>());
			return r.ToArray();
		}
		void Collect<T>(List<T> r, bool children, bool includeInactive) {
			if (children && !includeInactive && !activeInHierarchy) return;
			foreach (Component c in components) if (c is T x && !c.destroyed) r.Add(x);
			if (children) foreach (Transform ch in transform.children) ch.gameObject.Collect(r, true, includeInactive);
		}
	}
}
