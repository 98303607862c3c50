// Stand-in for Unity's rendering types (Camera, Renderer, Material, LineRenderer, SpriteRenderer, TextMesh, ParticleSystem, Animator, Sprite, Texture2D, TextAsset) (plain C#, no engine): plain holders of what is set on them; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum FilterMode { Point, Bilinear }

	public class Texture : Object {
		[field: SerializeField] public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	/// <summary>Keeps the image bytes it is given; draws nothing.</summary>
	public class Texture2D : Texture {
		[SerializeField] byte[] data;
		public Texture2D(int width, int height) { }

		/// <summary>Keeps the bytes; false when there are none.</summary>
		public bool LoadImage(byte[] bytes) {
			if (bytes == null || bytes.Length == 0) return false;
			data = (byte[])bytes.Clone();
			return true;
		}

		/// <summary>The bytes last loaded (empty when none were).</summary>
		public byte[] EncodeToJPG() => data == null ? new byte[0] : (byte[])data.Clone();
	}

	public class Sprite : Object { }

	public class TextAsset : Object {
		[SerializeField] string content;
		public TextAsset(string text) { content = text ?? ""; }
		public string text => content;
	}

	/// <summary>Keeps the colours set on it by property name; color is "_Color".</summary>
	public class Material : Object {
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		[NonSerialized] internal Renderer owner;

		public Material() { }
		public Material(Material source) {
			name = source.name;
			foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
		}

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public void SetColor(string n, Color c) => colors[n] = c;
		public Color GetColor(string n) => colors.TryGetValue(n, out Color c) ? c : n == "_Color" ? Color.white : Color.clear;
	}

	/// <summary>material gives this renderer its own copy of the shared material on first use, as Unity does.</summary>
	public class Renderer : Component {
		[field: SerializeField] public bool enabled { get; set; } = true;
		[SerializeField] Material mat;

		public Material sharedMaterial { get => mat; set => mat = value; }
		public Material material {
			get {
				if (mat == null || mat.owner != this) mat = new Material(mat ?? new Material()) { owner = this };
				return mat;
			}
			set => mat = value;
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer { }

	public class LineRenderer : Renderer {
		[SerializeField] List<Vector3> points = new List<Vector3>();

		public int positionCount {
			get => points.Count;
			set {
				if (value < points.Count) points.RemoveRange(value, points.Count - value);
				while (points.Count < value) points.Add(Vector3.zero);
			}
		}
		/// <summary>Sets the first positionCount points from the array (the count itself is not changed).</summary>
		public void SetPositions(Vector3[] ps) { for (int i = 0; i < ps.Length && i < points.Count; i++) points[i] = ps[i]; }
	}

	public class TextMesh : Component {
		[field: SerializeField] public string text { get; set; } = "";
	}

	/// <summary>Plays nothing; remembers whether it is emitting.</summary>
	public class ParticleSystem : Component {
		[field: SerializeField] public bool enableEmission { get; set; } = true;
	}

	/// <summary>Plays nothing.</summary>
	public class Animator : Behaviour {
		public void Play(string stateName) { }
		public void SetTrigger(string n) { }
		public void ResetTrigger(string n) { }
		public void SetBool(string n, bool v) { }
	}

	/// <summary>
	/// A pinhole camera at its transform looking along its forward (+z local) with vertical fieldOfView, over a
	/// screen of Screen.width by Screen.height pixels.
	/// </summary>
	public class Camera : Behaviour {
		[field: SerializeField] public float fieldOfView { get; set; } = 60;
		const float nearClipPlane = 0.3f;
		public float aspect => Screen.height > 0 ? Screen.width / (float)Screen.height : 1;

		/// <summary>The first enabled camera tagged "MainCamera", or null.</summary>
		public static Camera main {
			get {
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		/// <summary>Half the view's height at the given depth.</summary>
		float HalfHeight(float depth) => MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2) * depth;

		public Vector3 WorldToViewportPoint(Vector3 p) {
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(l.z);
			return new Vector3(0.5f + l.x / (2 * h * aspect), 0.5f + l.y / (2 * h), l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) {
			float h = HalfHeight(v.z);
			var l = new Vector3((v.x - 0.5f) * 2 * h * aspect, (v.y - 0.5f) * 2 * h, v.z);
			return transform.position + transform.rotation * l;
		}

		/// <summary>A ray from the near plane through the screen point, away from the camera.</summary>
		public Ray ScreenPointToRay(Vector3 s) => new Ray(ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, nearClipPlane)));
	}
}
