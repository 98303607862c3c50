// Stand-in for I2 Localization's LocalizationManager and Localize component (namespace I2.Loc) (plain
// C#): terms come from Application.dataPath + "/Resources/I2Terms.json", a plain JSON file
// {"languages":[{"name":"English","code":"en"},...],"terms":{"Group/TERM":["English text",...]}}
// with one text per language, in the order of "languages". The chosen language is kept in PlayerPrefs
// under "I2 Language", so a new start answers in it at once.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc {
	public static class LocalizationManager {
		static readonly List<string> names = new List<string>(), codes = new List<string>();
		static readonly Dictionary<string, string[]> terms = new Dictionary<string, string[]>();
		static string loadedFrom;

		/// <summary>The current language's code: the one stored in PlayerPrefs, by default the file's first language.
		/// Setting it stores it and re-localizes every active Localize component.</summary>
		public static string CurrentLanguageCode {
			get {
				Load();
				return PlayerPrefs.GetString("I2 Language", null) ?? codes.FirstOrDefault() ?? "";
			}
			set {
				if (value == CurrentLanguageCode) return;
				PlayerPrefs.SetString("I2 Language", value);
				foreach (var l in Object.FindObjectsOfType<Localize>()) l.OnLocalize();
			}
		}

		/// <summary>The term's text in the current (or the named override) language, falling back to the first
		/// language that has one, as I2's default does; null when the term has no text at all.</summary>
		public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true,
			bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null) {
			Load();
			if (Term == null || !terms.TryGetValue(Term, out string[] texts)) return null;
			string lang = overrideLanguage ?? CurrentLanguageCode;
			int i = codes.IndexOf(lang);
			if (i < 0) i = names.IndexOf(lang);
			if (i >= 0 && i < texts.Length && !string.IsNullOrEmpty(texts[i])) return texts[i];
			return texts.FirstOrDefault(t => !string.IsNullOrEmpty(t));
		}

		/// <summary>Reads the terms file when first needed, and again if Application.dataPath has changed.</summary>
		static void Load() {
			string path = Path.Combine(Application.dataPath, "Resources", "I2Terms.json");
			if (path == loadedFrom) return;
			loadedFrom = path;
			names.Clear();
			codes.Clear();
			terms.Clear();
			if (!File.Exists(path)) return;
			using var doc = JsonDocument.Parse(File.ReadAllText(path));
			var root = doc.RootElement;
			if (root.TryGetProperty("languages", out var langs))
				foreach (var l in langs.EnumerateArray()) {
					names.Add(l.GetProperty("name").GetString());
					codes.Add(l.GetProperty("code").GetString());
				}
			if (root.TryGetProperty("terms", out var ts))
				foreach (var t in ts.EnumerateObject())
					terms[t.Name] = t.Value.EnumerateArray().Select(e => e.ValueKind == JsonValueKind.String ? e.GetString() : null).ToArray();
		}
	}

	/// <summary>Puts its term's translation into the Text on its object when enabled, when the term is set
	/// and when the language changes. A term without a translation leaves the text as it is.</summary>
	public class Localize : MonoBehaviour {
		public string mTerm = "";

		public void SetTerm(string primary) {
			mTerm = primary ?? "";
			OnLocalize(true);
		}

		void OnEnable() => OnLocalize();

		public void OnLocalize(bool Force = false) {
			if (!Force && !isActiveAndEnabled) return;
			string t = string.IsNullOrEmpty(mTerm) ? null : LocalizationManager.GetTranslation(mTerm);
			var text = GetComponent<Text>();
			if (t != null && text != null) text.text = t;
		}
	}
}
