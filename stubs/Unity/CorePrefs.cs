// Stand-in for Unity's UnityEngine.PlayerPrefs, Application, Debug and UnityEngine.Analytics (plain C#, no engine).
// PlayerPrefs live in a JSON file (env PLAYERPREFS_PATH, else ~/.local/share/hexgame/playerprefs.json), written on
// every change: {"key": 3, "other": 0.5, "name": "text"}; a number written with a '.' or exponent is a float.
// Debug.Log* writes each line to standard output and to Host.log ("Warning: ", "Error: ", "Exception: " prefixes).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine {
	public static class PlayerPrefs {
		static Dictionary<string, object> values;
		static Dictionary<string, object> data => values ?? Read();

		static string path => Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") is { Length: > 0 } p ? p
			: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "hexgame", "playerprefs.json");

		/// <summary>Host-only: reads the file again (at the path the environment names now).</summary>
		public static void Reload() => Read();

		static Dictionary<string, object> Read() {
			values = new Dictionary<string, object>();
			try {
				if (File.Exists(path))
					foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(path)).RootElement.EnumerateObject())
						values[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString()
							: p.Value.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) >= 0 ? p.Value.GetSingle() : (object)p.Value.GetInt32();
			} catch (Exception e) when (e is JsonException or IOException or FormatException or InvalidOperationException) {
				Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
			}
			return values;
		}

		public static int GetInt(string key, int defaultValue = 0) => data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => data.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) { data[key] = value; Save(); }
		public static void SetFloat(string key, float value) { data[key] = value; Save(); }
		public static void SetString(string key, string value) { data[key] = value ?? ""; Save(); }
		public static void DeleteKey(string key) { if (data.Remove(key)) Save(); }

		public static void Save() {
			using var m = new MemoryStream();
			using (var w = new Utf8JsonWriter(m, new JsonWriterOptions { Indented = true })) {
				w.WriteStartObject();
				foreach (KeyValuePair<string, object> p in data) {
					if (p.Value is string s) w.WriteString(p.Key, s);
					else if (p.Value is int i) w.WriteNumber(p.Key, i);
					else {
						string f = ((float)p.Value).ToString("R", CultureInfo.InvariantCulture);
						w.WritePropertyName(p.Key);
						w.WriteRawValue(f.IndexOfAny(new[] { '.', 'E' }) >= 0 ? f : f + ".0");
					}
				}
				w.WriteEndObject();
			}
			try {
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
				File.WriteAllBytes(path, m.ToArray());
			} catch (IOException e) {
				Debug.LogWarning("PlayerPrefs: could not write " + path + ": " + e.Message);
			}
		}
	}

	public static class Application {
		/// <summary>Env GAME_DATA_PATH, else the src/ folder (holding Game.csproj) above the current or the program's directory.</summary>
		public static string dataPath => Environment.GetEnvironmentVariable("GAME_DATA_PATH") is { Length: > 0 } p ? p
			: Find(Directory.GetCurrentDirectory()) ?? Find(AppContext.BaseDirectory) ?? Directory.GetCurrentDirectory();
		public static bool isEditor => false;
		public static bool isFocused => true;

		static string Find(string dir) {
			for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
				if (File.Exists(Path.Combine(d.FullName, "src", "Game.csproj"))) return Path.Combine(d.FullName, "src");
			return null;
		}
	}

	public static class Debug {
		static void Write(string line) {
			lock (Host.log) Host.log.Add(line);
			Console.WriteLine(line);
		}
		static string Text(object m) => m?.ToString() ?? "Null";

		public static void Log(object message) => Write(Text(message));
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => Write("Warning: " + Text(message));
		public static void LogError(object message) => Write("Error: " + Text(message));
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogException(Exception exception) => Write("Exception: " + exception);
		/// <summary>Pauses the editor in Unity; nothing here.</summary>
		public static void Break() { }
	}
}

namespace UnityEngine.Analytics {
	public enum AnalyticsResult { Ok }

	/// <summary>Records each custom event in <see cref="events"/> (a copy of its data) and writes it to standard output.</summary>
	public static class Analytics {
		public static readonly List<KeyValuePair<string, Dictionary<string, object>>> events = new();

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) {
			var d = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
			events.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, d));
			Console.WriteLine("Analytics: " + customEventName + " {" + string.Join(", ", d.Select(p => p.Key + "=" + p.Value)) + "}");
			return AnalyticsResult.Ok;
		}
		public static AnalyticsResult FlushEvents() => AnalyticsResult.Ok;
	}
}
