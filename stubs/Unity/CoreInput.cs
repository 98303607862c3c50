// Stand-in for Unity's UnityEngine.Input, Physics, Ray, RaycastHit and Collider (plain C#, no engine).
// The driving program sets keys, mouse buttons, mouse position, scroll and axes (Input.Set*); held state takes
// effect at the start of the next frame, and Down/Up are true for that one frame. Physics.Raycast answers from
// Host.hover and Host.hoverPoint: there is no geometry.
using System.Collections.Generic;

namespace UnityEngine {
	public static class Input {
		static readonly HashSet<KeyCode> held = new(), next = new(), down = new(), up = new();
		static readonly Dictionary<string, float> axes = new(), nextAxes = new();
		static Vector3 pos, nextPos, delta;
		static float scroll, nextScroll;

		/// <summary>Host-only: presses or releases a key (from the next frame).</summary>
		public static void SetKey(KeyCode key, bool isDown) { if (isDown) next.Add(key); else next.Remove(key); }
		/// <summary>Host-only: presses or releases mouse button 0 (left), 1 (right) or 2 (middle).</summary>
		public static void SetMouseButton(int button, bool isDown) => SetKey(KeyCode.Mouse0 + button, isDown);
		/// <summary>Host-only: the mouse position in screen pixels; the move drives "Mouse X" and "Mouse Y".</summary>
		public static void SetMousePosition(Vector3 position) => nextPos = position;
		/// <summary>Host-only: a scroll of the wheel during the next frame.</summary>
		public static void SetScroll(float amount) => nextScroll = amount;
		/// <summary>Host-only: an axis value held until set again; a non-zero value wins over keys and mouse.</summary>
		public static void SetAxis(string axisName, float value) => nextAxes[axisName] = value;

		internal static void Advance() {
			down.Clear(); up.Clear();
			foreach (KeyCode k in next) if (!held.Contains(k)) down.Add(k);
			foreach (KeyCode k in held) if (!next.Contains(k)) up.Add(k);
			held.Clear(); held.UnionWith(next);
			delta = nextPos - pos; pos = nextPos;
			scroll = nextScroll; nextScroll = 0;
			axes.Clear();
			foreach (KeyValuePair<string, float> a in nextAxes) axes[a.Key] = a.Value;
		}
		internal static void Reset() {
			held.Clear(); next.Clear(); down.Clear(); up.Clear(); axes.Clear(); nextAxes.Clear();
			pos = nextPos = delta = Vector3.zero;
			scroll = nextScroll = 0;
		}

		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);
		public static Vector3 mousePosition => pos;
		public static Vector2 mouseScrollDelta => new Vector2(0, scroll);

		/// <summary>"Horizontal"/"Vertical" follow the arrow keys and WASD (-1, 0 or 1), "Mouse X"/"Mouse Y" the mouse move
		/// (0.1 per pixel); other axes are 0 unless set.</summary>
		public static float GetAxis(string axisName) {
			if (axes.TryGetValue(axisName, out float v) && v != 0) return v;
			return axisName switch {
				"Horizontal" => Keys(KeyCode.RightArrow, KeyCode.D) - Keys(KeyCode.LeftArrow, KeyCode.A),
				"Vertical" => Keys(KeyCode.UpArrow, KeyCode.W) - Keys(KeyCode.DownArrow, KeyCode.S),
				"Mouse X" => delta.x * 0.1f,
				"Mouse Y" => delta.y * 0.1f,
				_ => 0
			};
		}
		static float Keys(KeyCode a, KeyCode b) => held.Contains(a) || held.Contains(b) ? 1 : 0;
	}

	/// <summary>Only where it starts: Physics.Raycast measures the distance to the hit from there.</summary>
	public struct Ray {
		internal readonly Vector3 origin;
		internal Ray(Vector3 origin) { this.origin = origin; }
	}

	public struct RaycastHit {
		public Vector3 point { get; set; }
	}

	public class Collider : Component {
		public bool enabled { get; set; } = true;
	}

	public static class Physics {
		public const int DefaultRaycastLayers = ~4;

		/// <summary>Hits Host.hover at Host.hoverPoint when it is active, on a layer in the mask, within maxDistance and
		/// not behind a disabled Collider.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			hitInfo = default;
			GameObject h = Host.hover;
			if (!h || h.isAsset || !h.activeInHierarchy || (layerMask & (1 << h.layer)) == 0) return false;
			Collider c = h.GetComponent<Collider>();
			float d = Vector3.Distance(ray.origin, Host.hoverPoint);
			if ((c && !c.enabled) || d > maxDistance) return false;
			hitInfo = new RaycastHit { point = Host.hoverPoint };
			return true;
		}
	}
}
