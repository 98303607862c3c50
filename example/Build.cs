// Helpers the scene and prefab builders use to make objects, UI pieces and set inspector fields.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example {
	static class Build {
		/// <summary>A new object under parent (a root of the scene being built when null).</summary>
		public static GameObject Obj(string name, Transform parent = null, bool active = true) {
			var g = new GameObject(name);
			if (parent != null) g.transform.SetParent(parent, false);
			if (!active) g.SetActive(false);
			return g;
		}

		public static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();
		/// <summary>Obj + Add in one step.</summary>
		public static T Make<T>(string name, Transform parent = null, bool active = true) where T : Component => Obj(name, parent, active).AddComponent<T>();

		/// <summary>Sets a field (any access level, declared on the type or a base) or an auto-property by name.</summary>
		public static void Set(object target, string field, object value) {
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = target.GetType(); t != null; t = t.BaseType) {
				FieldInfo f = t.GetField(field, flags) ?? t.GetField("<" + field + ">k__BackingField", flags);
				if (f != null) { f.SetValue(target, Convert(value, f.FieldType)); return; }
				PropertyInfo p = t.GetProperty(field, flags);
				if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType)); return; }
			}
			throw new MissingFieldException(target.GetType().Name, field);
		}

		/// <summary>An array of components given as a list of them converts to the field's element type.</summary>
		static object Convert(object v, Type t) {
			if (v is Array a && t.IsArray && !t.IsInstanceOfType(v)) {
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(a.GetValue(i), i);
				return r;
			}
			return v;
		}

		/// <summary>A call of target's method by name (any access level) with fixed arguments, for wiring a
		/// control to a script's [UsedImplicitly] method as the inspector would.</summary>
		public static UnityAction Call(object target, string method, params object[] args) {
			MethodInfo m = null;
			for (Type t = target.GetType(); t != null && m == null; t = t.BaseType)
				m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
					x => x.Name == method && x.GetParameters().Length == args.Length);
			if (m == null) throw new MissingMethodException(target.GetType().Name, method);
			return () => {
				try { m.Invoke(target, args); } catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			};
		}

		/// <summary>Wires a prefab's button to a method of a script in the prefab, so each copy calls its own (see Wire).</summary>
		public static void Wire(Button button, Component target, string method) {
			Wire w = button.gameObject.AddComponent<Wire>();
			w.target = target;
			w.method = method;
		}

		/// <summary>A UI object (with a RectTransform).</summary>
		public static GameObject UI(string name, Transform parent, bool active = true) {
			GameObject g = Obj(name, parent, active);
			g.AddComponent<RectTransform>();
			return g;
		}

		public static RectTransform Canvas(string name) {
			GameObject g = UI(name, null);
			return (RectTransform)g.transform;
		}

		public static Text Text(Transform parent, string name, string text = "") {
			Text t = UI(name, parent).AddComponent<Text>();
			t.text = text;
			return t;
		}

		/// <summary>A Text put into owner's field, as the inspector wires it.</summary>
		public static Text Field(Component owner, string field, Transform parent, string name, string text = "") {
			Text t = Text(parent, name, text);
			Set(owner, field, t);
			return t;
		}

		public static Image Image(Transform parent, string name) => UI(name, parent).AddComponent<Image>();

		public static Button Button(Transform parent, string name, UnityAction onClick = null, string label = null) {
			GameObject g = UI(name, parent);
			Image img = g.AddComponent<Image>();
			Button b = g.AddComponent<Button>();
			b.targetGraphic = img;
			if (onClick != null) b.onClick.AddListener(onClick);
			if (label != null) Text(g.transform, "Text", label);
			return b;
		}

		public static Toggle Toggle(Transform parent, string name, bool isOn = false) {
			GameObject g = UI(name, parent);
			Toggle t = g.AddComponent<Toggle>();
			t.targetGraphic = Image(g.transform, "Background");
			t.SetIsOnWithoutNotify(isOn);
			return t;
		}

		public static Slider Slider(Transform parent, string name, float min = 0, float max = 1, float value = 0) {
			Slider s = UI(name, parent).AddComponent<Slider>();
			s.minValue = min; s.maxValue = max;
			s.SetValueWithoutNotify(value);
			return s;
		}

		public static Dropdown Dropdown(Transform parent, string name) {
			GameObject g = UI(name, parent);
			Dropdown d = g.AddComponent<Dropdown>();
			d.captionText = Text(g.transform, "Label");
			return d;
		}

		public static InputField Input(Transform parent, string name) {
			GameObject g = UI(name, parent);
			InputField f = g.AddComponent<InputField>();
			f.placeholder = Text(g.transform, "Placeholder");
			f.textComponent = Text(g.transform, "Text");
			return f;
		}

		/// <summary>A prefab asset, registered as the resource of the same name.</summary>
		public static GameObject Prefab(string name) {
			GameObject g = GameObject.CreatePrefab(name);
			Resources.Register(name, g);
			return g;
		}
	}

	/// <summary>Stand-in for a button call wired in the inspector of a prefab: Instantiate copies it with the target
	/// pointing into the copy, and Awake adds the call to the button on its object.</summary>
	public class Wire : MonoBehaviour {
		[SerializeField] internal Component target;
		[SerializeField] internal string method;
		void Awake() {
			Button b = GetComponent<Button>();
			if (b && target) b.onClick.AddListener(Build.Call(target, method));
		}
	}
}
