// Stand-in for Unity's UnityEngine.Resources, JsonUtility and WWW.EscapeURL (plain C#, no engine).
// Resources.Load answers first from assets the driving program registered (Resources.Register), then from files
// under Application.dataPath + "/Resources" (each loaded once, then the same object is returned):
// - <name>.json is a ScriptableObject asset: {"$type": "ClassName", "field": value, ...}. "$type" is the class's
//   name or full name; it may be left out when Load<T> names a concrete class. Fields go by their C# names (the
//   serialized ones: public or [SerializeField]). Values: numbers, booleans, strings; enums by name (or number);
//   Color as {"r":..,"g":..,"b":..,"a":..} (a defaults to 1) or "#RRGGBB[AA]"; Vector2/3 as {"x":..,"y":..,"z":..};
//   arrays and lists as JSON arrays; [Serializable] classes and structs as objects; a field holding an engine object
//   (Sprite, GameObject, another asset ...) as that resource's name, loaded by Resources.Load (null if there is none).
// - Asked for a TextAsset, <name>.txt, .json, .bytes, .csv or .xml gives the file's text.
// JsonUtility.FromJsonOverwrite reads the same format.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
	public static class Resources {
		static readonly Dictionary<string, Object> registered = new(), loaded = new();
		static readonly Dictionary<string, Type> types = new();
		static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml" };

		/// <summary>Host-only: an asset (e.g. a prefab made with GameObject.CreatePrefab) that Load(name) returns.</summary>
		public static void Register(string name, Object asset) => registered[name] = asset;

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		/// <summary>A component type finds that component on a prefab.</summary>
		public static Object Load(string path, Type type) {
			if (!registered.TryGetValue(path, out Object o) || !o) o = File(path, type);
			if (o is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
			return type.IsInstanceOfType(o) ? o : null;
		}

		static Object File(string path, Type type) {
			bool text = type == typeof(TextAsset);
			string key = (text ? "text:" : "asset:") + path;
			if (loaded.TryGetValue(key, out Object o) && o) return o;
			string file = Path.Combine(Application.dataPath, "Resources", path);
			if (!text && System.IO.File.Exists(file + ".json")) {
				try {
					JsonElement root = JsonDocument.Parse(System.IO.File.ReadAllText(file + ".json")).RootElement;
					Type t = root.ValueKind == JsonValueKind.Object && root.TryGetProperty("$type", out JsonElement tn) ? FindType(tn.GetString())
						: typeof(ScriptableObject).IsAssignableFrom(type) ? type : null;
					if (t == null || !typeof(ScriptableObject).IsAssignableFrom(t) || t.IsAbstract) { text = true; }
					else {
						var so = (ScriptableObject)Activator.CreateInstance(t, true);
						so.name = Path.GetFileName(path);
						loaded[key] = so;
						AssetJson.ReadInto(so, root);
						Loop.Wake(so);
						return so;
					}
				} catch (JsonException e) { Debug.LogError("Resources: " + file + ".json: " + e.Message); return null; }
			}
			if (!text) return null;
			foreach (string ext in textExtensions)
				if (System.IO.File.Exists(file + ext))
					return loaded[key] = new TextAsset(System.IO.File.ReadAllText(file + ext)) { name = Path.GetFileName(path) };
			return null;
		}

		internal static Type FindType(string name) {
			if (types.TryGetValue(name, out Type r)) return r;
			foreach (Assembly a in Loop.ScriptAssemblies()) {
				try { r = Array.Find(a.GetTypes(), t => t.FullName == name) ?? Array.Find(a.GetTypes(), t => t.Name == name); } catch (ReflectionTypeLoadException) { }
				if (r != null) break;
			}
			if (r == null) Debug.LogError("Resources: no class named " + name);
			return types[name] = r;
		}

		internal static void Reset() { registered.Clear(); loaded.Clear(); }
	}

	public static class JsonUtility {
		/// <summary>Sets the serialized fields named in the JSON (format at the top of this file); others keep their values.</summary>
		public static void FromJsonOverwrite(string json, object objectToOverwrite) => AssetJson.ReadInto(objectToOverwrite, JsonDocument.Parse(json).RootElement);
	}

	/// <summary>Only the URL escaping of Unity's old web request class.</summary>
	public class WWW {
		public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
	}

	/// <summary>Reads serialized fields in the JSON format described at the top of this file.</summary>
	static class AssetJson {
		static FieldInfo Field(Type t, string name) =>
			Array.Find(Copier.Fields(t), f => f.Name == name || f.Name == "<" + name + ">k__BackingField");

		internal static void ReadInto(object target, JsonElement obj) {
			if (obj.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON object expected for " + target.GetType().Name);
			foreach (JsonProperty p in obj.EnumerateObject()) {
				if (p.Name == "$type") continue;
				FieldInfo f = Field(target.GetType(), p.Name);
				if (f == null) Debug.LogWarning(target.GetType().Name + " has no serialized field '" + p.Name + "'");
				else f.SetValue(target, Read(p.Value, f.FieldType, f.GetValue(target)));
			}
		}

		static object Read(JsonElement e, Type t, object existing) {
			if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
			if (t == typeof(bool)) return e.GetBoolean();
			if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(t)) return e.ValueKind == JsonValueKind.String && e.GetString() != "" ? Resources.Load(e.GetString(), t) : null;
			if (t == typeof(Color) && e.ValueKind == JsonValueKind.String) return Hex(e.GetString());
			if (t.IsArray) {
				var items = new List<object>();
				foreach (JsonElement x in e.EnumerateArray()) items.Add(Read(x, t.GetElementType(), null));
				Array a = Array.CreateInstance(t.GetElementType(), items.Count);
				for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var l = (IList)Activator.CreateInstance(t);
				foreach (JsonElement x in e.EnumerateArray()) l.Add(Read(x, t.GetGenericArguments()[0], null));
				return l;
			}
			object o = t == typeof(Color) ? new Color(0, 0, 0, 1) : existing ?? Copier.New(t);
			ReadInto(o, e);
			return o;
		}

		static Color Hex(string s) {
			s = s.TrimStart('#');
			float C(int i) => i + 2 <= s.Length ? int.Parse(s.Substring(i, 2), NumberStyles.HexNumber) / 255f : 1;
			return new Color(C(0), C(2), C(4), C(6));
		}
	}
}
