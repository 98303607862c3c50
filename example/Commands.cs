// The commands the console program reads, one a line: scene, frames, pointer events on UI objects, set,
// cell, mouse, key, pointer, scroll, peer and print. PATH is an object path from a scene root ("Canvas/EndTurnButton");
// an object deeper down may also be named by the end of its path. Unknown commands and paths are reported on the
// error writer and nothing else happens.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Strategy;
using Strategy.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example {
	public static class Commands {
		static readonly CultureInfo inv = CultureInfo.InvariantCulture;

		/// <summary>Runs one command line; output goes to <paramref name="output"/>, problems to <paramref name="error"/>
		/// (standard error when null). False when the command could not be run.</summary>
		public static bool Run(string line, TextWriter output, TextWriter error = null) {
			error ??= Console.Error;
			string[] a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0 || a[0].StartsWith("#")) return true;
			try {
				string problem = Do(a, line.Trim(), output);
				if (problem == null) return true;
				error.WriteLine(problem);
			} catch (Exception e) {
				error.WriteLine(e is FormatException or OverflowException ? $"bad number in '{line.Trim()}'" : $"'{line.Trim()}' failed: {e}");
			}
			return false;
		}

		static float F(string s) => float.Parse(s, inv);
		static int I(string s) => int.Parse(s, inv);
		/// <summary>The line after its first <paramref name="words"/> words (a path or text may hold spaces).</summary>
		static string Rest(string line, int words) => Regex.Match(line, @"^\s*(?:\S+\s+){" + words + @"}(.*)$").Groups[1].Value.Trim();

		/// <summary>Null when done, else what went wrong.</summary>
		static string Do(string[] a, string line, TextWriter o) {
			string arg1 = a.Length > 1 ? a[1] : null;
			switch (a[0].ToLowerInvariant()) {
				case "scene":
					if (arg1 == null) return "usage: scene NAME [ARG]";
					return Scene(arg1, a.Skip(2).ToArray());
				case "frames":
					Host.Frames(arg1 == null ? 1 : I(arg1));
					return null;
				case "click": case "rclick": case "down": case "enter": case "exit": {
					if (arg1 == null) return $"usage: {a[0]} PATH";
					GameObject g = Find(Rest(line, 1));
					if (!g) return "no object " + Rest(line, 1);
					Pointer(g, a[0].ToLowerInvariant());
					return null;
				}
				case "set":
					if (a.Length < 3) return "usage: set PATH VALUE";
					// The path may hold spaces: the longest start of the words that names an object
					for (int k = a.Length - 2; k >= 1; k--) {
						GameObject g = Find(string.Join(" ", a, 1, k));
						if (g) return SetValue(g, Rest(line, k + 1));
					}
					return "no object " + Rest(line, 1);
				case "cell":
					if (arg1 == "none") { Host.hover = null; Host.pointerOverUI = false; return null; }
					if (a.Length < 3) return "usage: cell X Y | cell none";
					return Cell(I(a[1]), I(a[2]));
				case "mouse":
					if (a.Length < 3 || !(a[1] is "down" or "up")) return "usage: mouse down|up 0|1|2";
					Input.SetMouseButton(I(a[2]), a[1] == "down");
					return null;
				case "key": {
					if (a.Length < 3 || !(a[1] is "down" or "up")) return "usage: key down|up KEYCODE";
					if (!Enum.TryParse(a[2], true, out KeyCode k)) return "unknown key " + a[2];
					Input.SetKey(k, a[1] == "down");
					return null;
				}
				case "pointer":
					if (a.Length < 3) return "usage: pointer X Y";
					Input.SetMousePosition(new Vector3(F(a[1]), F(a[2]), 0));
					return null;
				case "scroll":
					if (arg1 == null) return "usage: scroll N";
					Input.SetScroll(F(arg1));
					return null;
				case "peer":
					return Peer(arg1, Rest(line, 2));
				case "print":
					if (arg1 == null) return "usage: print PATH|board|players|prefs";
					switch (arg1) {
						case "board": PrintBoard(o); return null;
						case "players": PrintPlayers(o); return null;
						case "prefs": PrintPrefs(o); return null;
					}
					GameObject p = Find(Rest(line, 1));
					if (!p) return "no object " + Rest(line, 1);
					PrintTree(p, 0, o);
					return null;
			}
			return "unknown command " + a[0];
		}

		/// <summary>Loads a scene. For Game and MapEditor, the arguments "Zac1"/"Cal1" pick the AI module, "random" asks
		/// for a generated map and a path ending in ".map" (from src/, e.g. Maps/Included/X.map) selects that map.</summary>
		static string Scene(string name, string[] args) {
			string map = "";
			foreach (string x in args) {
				if (x == "Zac1" || x == "Cal1") SceneGame.ai = x;
				else if (x == "random") { SceneGame.random = true; MapManager.selectedMap = null; }
				else map = (map + " " + x).Trim();
			}
			if (map != "") {
				MapInfo m = map.EndsWith(".map") ? LoadAllMaps.LoadMapFile(map, map.Contains("Custom") ? MapType.custom : MapType.included) : null;
				if (m == null) return "cannot read map " + map;
				MapManager.selectedMap = m;
			}
			if (args.Length == 0 && name == "Game") SceneGame.ai = "Cal1";
			SceneManager.LoadScene(name);
			if (SceneManager.GetActiveScene().name != name) return "unknown scene " + name;
			return null;
		}

		// Objects

		static IEnumerable<GameObject> Live() => GameObject.all.Where(g => !g.destroyed && !g.isAsset).ToArray();

		static string PathOf(GameObject g) => g.transform.parent is null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;

		/// <summary>The object at a path from a scene root, else the one whose path ends with it (active ones first).</summary>
		internal static GameObject Find(string path) {
			string p = path.Trim().TrimStart('/');
			GameObject[] all = Live().ToArray();
			return all.FirstOrDefault(g => PathOf(g) == p && g.activeInHierarchy) ?? all.FirstOrDefault(g => PathOf(g) == p)
				?? all.FirstOrDefault(g => g.activeInHierarchy && ("/" + PathOf(g)).EndsWith("/" + p))
				?? all.FirstOrDefault(g => ("/" + PathOf(g)).EndsWith("/" + p));
		}

		/// <summary>Pointer events as the event system sends them: each goes to the first object from g up that handles it
		/// (enter and exit to every one); a click is down, up, then click, and also presses the pointer onto the UI.</summary>
		static void Pointer(GameObject g, string what) {
			var e = new PointerEventData(EventSystem.current) {
				button = what == "rclick" ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left,
				position = Input.mousePosition, pointerEnter = g, pointerPress = g, clickCount = 1, clickTime = Time.time
			};
			switch (what) {
				case "enter" when !g.GetComponent<RectTransform>():
					// A world object (a campaign pin): the mouse is over it, not over the UI
					Host.hover = g;
					Host.hoverPoint = g.transform.position;
					Host.pointerOverUI = false;
					break;
				case "enter": Host.pointerOverUI = true; All<IPointerEnterHandler>(g, h => h.OnPointerEnter(e)); break;
				case "exit": Host.pointerOverUI = false; All<IPointerExitHandler>(g, h => h.OnPointerExit(e)); break;
				case "down": Host.pointerOverUI = true; First<IPointerDownHandler>(g, h => h.OnPointerDown(e)); break;
				default:
					Host.pointerOverUI = true;
					First<IPointerDownHandler>(g, h => h.OnPointerDown(e));
					First<IPointerUpHandler>(g, h => h.OnPointerUp(e));
					First<IPointerClickHandler>(g, h => h.OnPointerClick(e));
					break;
			}
		}

		static List<T> Handlers<T>(GameObject g) =>
			g.GetComponents<Component>().Where(c => c is T && (c is not Behaviour b || b.isActiveAndEnabled)).Cast<T>().ToList();

		static void First<T>(GameObject g, Action<T> send) {
			for (Transform t = g.transform; t != null; t = t.parent) {
				List<T> hs = Handlers<T>(t.gameObject);
				if (hs.Count == 0) continue;
				foreach (T h in hs) Safe(() => send(h));
				return;
			}
		}
		static void All<T>(GameObject g, Action<T> send) {
			for (Transform t = g.transform; t != null; t = t.parent)
				foreach (T h in Handlers<T>(t.gameObject)) Safe(() => send(h));
		}
		static void Safe(Action a) {
			try { a(); } catch (Exception e) { Debug.LogException(e); }
		}

		static string SetValue(GameObject g, string v) {
			if (g.GetComponent<Toggle>() is Toggle t) {
				bool? on = v.ToLowerInvariant() switch { "on" or "true" or "1" => true, "off" or "false" or "0" => false, _ => null };
				if (on == null) return "toggle value must be on or off";
				Safe(() => t.isOn = on.Value);
			} else if (g.GetComponent<Slider>() is Slider s) Safe(() => s.value = F(v));
			else if (g.GetComponent<Dropdown>() is Dropdown d) {
				int i = d.options.FindIndex(x => x.text == v);
				Safe(() => d.value = i >= 0 ? i : I(v));
			} else if (g.GetComponent<InputField>() is InputField f) {
				Safe(() => { f.ActivateInputField(); f.text = v; f.DeactivateInputField(); });
			} else return PathOf(g) + " has no toggle, slider, dropdown or input field";
			return null;
		}

		/// <summary>The other player of an online room: join NAME, ready (the lobby's event 0 and, on the requisition
		/// screen, its PlayerReady call), rpc TARGET METHOD [ARG...] (its call of a [PunRPC] method on the view with that
		/// id or on the object at that path, each argument converted to the method's parameter type) and leave.</summary>
		static string Peer(string what, string name) {
			switch (what) {
				case "join":
					return PhotonPeer.Join(name.Length > 0 ? name : "Opponent") == null ? "no open room to join" : null;
				case "ready":
					if (PhotonPeer.player == null) return "no peer in the room";
					PhotonPeer.Ready();
					var ready = UnityEngine.Object.FindObjectOfType<Strategy.UI.Requisition.ReqReadyButton>();
					if (ready && Player.players.Count > 1)
						PhotonPeer.RPC(ready.GetComponent<PhotonView>(), "PlayerReady", Player.nonLocalPlayer.index);
					return null;
				case "rpc":
					return PeerRpc(name.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
				case "leave":
					PhotonPeer.Leave();
					return null;
			}
			return "usage: peer join NAME | peer ready | peer rpc TARGET METHOD [ARG...] | peer leave";
		}

		static string PeerRpc(string[] w) {
			if (w.Length < 2) return "usage: peer rpc TARGET METHOD [ARG...]";
			// The view by id, else the longest start of the words that names an object with a view (paths may hold spaces)
			int k = 1;
			PhotonView view = int.TryParse(w[0], NumberStyles.Integer, inv, out int id)
				? UnityEngine.Object.FindObjectsOfType<PhotonView>().FirstOrDefault(v => v.viewID == id) : null;
			for (int n = w.Length - 1; !view && n >= 1; n--) {
				GameObject g = Find(string.Join(" ", w, 0, n));
				if (g && g.GetComponent<PhotonView>() is PhotonView v) { view = v; k = n; }
			}
			if (!view) return "no view " + w[0];
			string[] args = w.Skip(k + 1).ToArray();
			MethodInfo m = view.GetComponents<MonoBehaviour>()
				.SelectMany(c => c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				.FirstOrDefault(x => x.Name == w[k] && x.IsDefined(typeof(PunRPC), true) && x.GetParameters().Length == args.Length);
			if (m == null) return $"no [PunRPC] method {w[k]} taking {args.Length} argument(s) on {view}";
			PhotonPeer.RPC(view, w[k], m.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, inv)).ToArray());
			return null;
		}

		static string Cell(int x, int y) {
			if (!HexGrid.table.TryGetValue(new Vector3Int(x, y, 0), out Hex h) || !h) return $"no hex at {x} {y}";
			Unit u = h.unit;
			Host.hover = u ? u.gameObject : h.gameObject;
			Host.hoverPoint = h.pos;
			Host.pointerOverUI = false;
			return null;
		}

		// Printing

		static string Short(string n, string prefix) => n != null && n.StartsWith(prefix) ? n.Substring(prefix.Length) : n;

		static void PrintTree(GameObject g, int depth, TextWriter o) {
			o.WriteLine(new string(' ', depth * 2) + g.name + (g.activeSelf ? "" : " (inactive)") + Describe(g));
			foreach (Transform c in g.transform) PrintTree(c.gameObject, depth + 1, o);
		}

		static string V(Vector3 v) => string.Format(inv, "({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z);
		static string Q(string s) => "\"" + s.Replace("\n", "\\n") + "\"";

		/// <summary>The object's texts and control values, and the names of its scripts (a '-' before a disabled one).</summary>
		static string Describe(GameObject g) {
			var parts = new List<string>();
			Transform tr = g.transform;
			if (tr is not RectTransform && tr.localPosition != Vector3.zero) parts.Add("at " + V(tr.position));
			foreach (Component c in g.GetComponents<Component>()) {
				string off = c is Behaviour b && !b.enabled ? "-" : "";
				switch (c) {
					case Transform: break;
					case Text t: parts.Add(off + "text " + Q(t.text)); break;
					case Button bt: parts.Add(off + "button" + (bt.interactable ? "" : " (not interactable)")); break;
					case Toggle tg: parts.Add(off + "toggle " + (tg.isOn ? "on" : "off") + (tg.interactable ? "" : " (not interactable)")); break;
					case Slider s: parts.Add(off + $"slider {s.value.ToString(inv)} ({s.minValue.ToString(inv)}..{s.maxValue.ToString(inv)})"); break;
					case Dropdown d: parts.Add(off + $"dropdown {d.value} {Q(d.value < d.options.Count ? d.options[d.value].text ?? "" : "")} [{string.Join(", ", d.options.Select(x => x.text))}]"); break;
					case InputField f: parts.Add(off + "input " + Q(f.text)); break;
					case CanvasGroup cg: parts.Add("alpha " + cg.alpha.ToString("0.##", inv)); break;
					case TextMesh tm: if (tm.gameObject.activeInHierarchy) parts.Add("textmesh " + Q(tm.text)); break;
					case Camera cam: parts.Add(off + "camera fov " + cam.fieldOfView.ToString("0.#", inv)); break;
					case Image or RawImage or Renderer or Collider or PhotonView or Animator: break;
					default: if (c is MonoBehaviour) parts.Add(off + c.GetType().Name); break;
				}
			}
			return parts.Count == 0 ? "" : " [" + string.Join("; ", parts) + "]";
		}

		static void PrintBoard(TextWriter o) {
			foreach (var kv in HexGrid.table.Where(k => k.Value).OrderBy(k => k.Key.y).ThenBy(k => k.Key.x)) {
				Hex h = kv.Value;
				string line = $"{kv.Key.x},{kv.Key.y} {Short(h.stats ? h.stats.name : "?", "Hex-")}";
				foreach (Zone z in Zone.allZones.Where(z => z && z.hex == h))
					line += $" zone {z.stats.subtype}" + (z.team == Team.none ? "" : " " + z.team) + (z.tutorialIndex >= 0 ? " step " + z.tutorialIndex : "");
				Unit u = h.unit;
				if (u) line += $" unit {Short(u.stats.name, "Unit-")} {u.team} hp {u.currentHp}/{u.stats.hp} str {u.fightingHp} mp {u.movePoints} sup {u.suppression} view {u.photonView.viewID}" + (u.visible ? "" : " hidden");
				if (!h.revealed) line += " fog";
				o.WriteLine(line);
			}
		}

		static void PrintPlayers(TextWriter o) {
			int i = TurnManager.activePlayerIndex;
			o.WriteLine($"turn {TurnManager.turnNumber + 1}, active {(i >= 0 && i < Player.players.Count ? Player.players[i].team.ToString() : "none")}");
			foreach (Player p in Player.players)
				o.WriteLine($"{p.index} {Q(p.name ?? "")} {p.team}{(p == Player.localPlayer ? " local" : "")}{(p is PlayerAI ? " ai" : "")}" +
					$" vp {p.victoryPoints}/{p.vpGoal} fp {p.forcePoints} pool [{string.Join(", ", p.pool.Select(s => Short(s ? s.name : "?", "Unit-")))}]" +
					$" units {p.units.Count} ready {p.ready}" + (p.victorious ? " victorious" : ""));
		}

		static void PrintPrefs(TextWriter o) {
			var data = (Dictionary<string, object>)typeof(PlayerPrefs).GetProperty("data", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			foreach (var kv in data.OrderBy(k => k.Key, StringComparer.Ordinal))
				o.WriteLine(kv.Key + " = " + (kv.Value is string s ? Q(s) : Convert.ToString(kv.Value, inv)));
		}
	}
}
