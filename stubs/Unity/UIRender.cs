// Stand-in for Unity's rendering types (Camera, Renderer, Material, LineRenderer, SpriteRenderer, TextMesh, ParticleSystem, Animator, Sprite, Texture2D, TextAsset) (plain C#, no engine): plain holders of what is set on them; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum FilterMode { Point, Bilinear, Trilinear }

	public class Texture : Object {
		[field: SerializeField] public virtual int width { get; set; }
		[field: SerializeField] public virtual int height { get; set; }
		[field: SerializeField] public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	/// <summary>Keeps the image bytes it is given; the size is read from a PNG or JPEG header when there is one.</summary>
	public class Texture2D : Texture {
		[SerializeField] byte[] data;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		public bool LoadImage(byte[] bytes) {
			if (bytes == null || bytes.Length == 0) return false;
			data = (byte[])bytes.Clone();
			if (bytes.Length >= 24 && bytes[0] == 0x89 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G') {
				width = BigEndian(bytes, 16); height = BigEndian(bytes, 20);
			} else if (bytes.Length > 3 && bytes[0] == 0xFF && bytes[1] == 0xD8) {
				for (int i = 2; i + 9 < bytes.Length && bytes[i] == 0xFF;) {
					byte m = bytes[i + 1];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) {
						height = (bytes[i + 5] << 8) | bytes[i + 6];
						width = (bytes[i + 7] << 8) | bytes[i + 8];
						break;
					}
					i += 2 + ((bytes[i + 2] << 8) | bytes[i + 3]);
				}
			}
			return true;
		}
		static int BigEndian(byte[] b, int i) => (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];

		/// <summary>The bytes last loaded (empty when none were).</summary>
		public byte[] EncodeToJPG() => data == null ? new byte[0] : (byte[])data.Clone();
		public byte[] EncodeToJPG(int quality) => EncodeToJPG();
	}

	public class Sprite : Object {
		[field: SerializeField] public Texture2D texture { get; set; }
	}

	public class TextAsset : Object {
		[SerializeField] string content;
		public TextAsset() : this("") { }
		public TextAsset(string text) { content = text ?? ""; }
		public string text => content;
		public override string ToString() => content;
	}

	/// <summary>Keeps the colours, floats and textures set on it by property name; color is "_Color".</summary>
	public class Material : Object {
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		[NonSerialized] internal Renderer owner;

		public Material() { }
		public Material(Material source) {
			name = source.name;
			foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
			foreach (var kv in source.floats) floats[kv.Key] = kv.Value;
			foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
		}

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public bool HasProperty(string n) => colors.ContainsKey(n) || floats.ContainsKey(n) || textures.ContainsKey(n);
		public void SetColor(string n, Color c) => colors[n] = c;
		public Color GetColor(string n) => colors.TryGetValue(n, out Color c) ? c : n == "_Color" ? Color.white : Color.clear;
		public void SetFloat(string n, float f) => floats[n] = f;
		public float GetFloat(string n) => floats.TryGetValue(n, out float f) ? f : 0;
		public void SetInt(string n, int i) => floats[n] = i;
		public int GetInt(string n) => (int)GetFloat(n);
		public void SetTexture(string n, Texture t) => textures[n] = t;
		public Texture GetTexture(string n) => textures.TryGetValue(n, out Texture t) ? t : null;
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
		public Material[] materials { get => new[] { material }; set => mat = value != null && value.Length > 0 ? value[0] : null; }
		public Material[] sharedMaterials { get => mat == null ? new Material[0] : new[] { mat }; set => mat = value != null && value.Length > 0 ? value[0] : null; }
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer {
		[field: SerializeField] public Sprite sprite { get; set; }
		[field: SerializeField] public Color color { get; set; } = Color.white;
		[field: SerializeField] public bool flipX { get; set; }
		[field: SerializeField] public bool flipY { get; set; }
	}

	public class LineRenderer : Renderer {
		[SerializeField] List<Vector3> points = new List<Vector3>();
		[field: SerializeField] public bool useWorldSpace { get; set; } = true;
		[field: SerializeField] public bool loop { get; set; }
		[field: SerializeField] public Color startColor { get; set; } = Color.white;
		[field: SerializeField] public Color endColor { get; set; } = Color.white;
		[field: SerializeField] public float startWidth { get; set; } = 1;
		[field: SerializeField] public float endWidth { get; set; } = 1;
		[field: SerializeField] public float widthMultiplier { get; set; } = 1;

		public int positionCount {
			get => points.Count;
			set {
				if (value < points.Count) points.RemoveRange(value, points.Count - value);
				while (points.Count < value) points.Add(Vector3.zero);
			}
		}
		public void SetPosition(int i, Vector3 p) => points[i] = p;
		public Vector3 GetPosition(int i) => points[i];
		/// <summary>Sets the first positionCount points from the array (the count itself is not changed).</summary>
		public void SetPositions(Vector3[] ps) { for (int i = 0; i < ps.Length && i < points.Count; i++) points[i] = ps[i]; }
		public int GetPositions(Vector3[] ps) {
			int n = Math.Min(ps.Length, points.Count);
			points.CopyTo(0, ps, 0, n);
			return n;
		}
	}

	public class TextMesh : Component {
		[field: SerializeField] public string text { get; set; } = "";
		[field: SerializeField] public Color color { get; set; } = Color.white;
		[field: SerializeField] public int fontSize { get; set; }
	}

	/// <summary>Plays nothing; remembers whether it is playing and emitting.</summary>
	public class ParticleSystem : Component {
		[field: SerializeField] public bool enableEmission { get; set; } = true;
		public bool isPlaying { get; private set; }
		public bool isEmitting => isPlaying && enableEmission;
		public int particleCount { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { particleCount = 0; }
		public void Emit(int count) { particleCount += count; }
	}

	/// <summary>Plays nothing; keeps the parameters and triggers set on it and the last state asked to play.</summary>
	public class Animator : Behaviour {
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		[field: SerializeField] public float speed { get; set; } = 1;
		public string playing { get; private set; }

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { playing = stateName; }
		public void SetTrigger(string n) => values[n] = true;
		public void ResetTrigger(string n) => values[n] = false;
		public void SetBool(string n, bool v) => values[n] = v;
		public bool GetBool(string n) => values.TryGetValue(n, out object v) && v is bool b && b;
		public void SetFloat(string n, float v) => values[n] = v;
		public float GetFloat(string n) => values.TryGetValue(n, out object v) && v is float f ? f : 0;
		public void SetInteger(string n, int v) => values[n] = v;
		public int GetInteger(string n) => values.TryGetValue(n, out object v) && v is int i ? i : 0;
	}

	/// <summary>
	/// A pinhole camera at its transform looking along its forward (+z local) with vertical fieldOfView, over a
	/// screen of Screen.width by Screen.height pixels. main is the first active, enabled camera tagged "MainCamera",
	/// else the first active, enabled one.
	/// </summary>
	public class Camera : Behaviour {
		[field: SerializeField] public float fieldOfView { get; set; } = 60;
		[field: SerializeField] public bool orthographic { get; set; }
		[field: SerializeField] public float orthographicSize { get; set; } = 5;
		[field: SerializeField] public float nearClipPlane { get; set; } = 0.3f;
		[field: SerializeField] public float farClipPlane { get; set; } = 1000;
		[field: SerializeField] public Color backgroundColor { get; set; } = Color.black;
		public float aspect => Screen.height > 0 ? Screen.width / (float)Screen.height : 1;
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;

		public static Camera main {
			get {
				Camera first = null;
				foreach (Camera c in FindObjectsOfType<Camera>()) {
					if (!c.isActiveAndEnabled) continue;
					if (c.CompareTag("MainCamera")) return c;
					first ??= c;
				}
				return first;
			}
		}

		/// <summary>Half the view's height at distance 1 (perspective) or in world units (orthographic).</summary>
		float halfHeight(float depth) => orthographic ? orthographicSize : MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2) * depth;

		public Vector3 WorldToViewportPoint(Vector3 p) {
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = halfHeight(l.z);
			return new Vector3(0.5f + l.x / (2 * h * aspect), 0.5f + l.y / (2 * h), l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) {
			float h = halfHeight(v.z);
			var l = new Vector3((v.x - 0.5f) * 2 * h * aspect, (v.y - 0.5f) * 2 * h, v.z);
			return transform.position + transform.rotation * l;
		}
		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));

		/// <summary>A ray from the near plane through the viewport point, away from the camera.</summary>
		public Ray ViewportPointToRay(Vector3 v) {
			Vector3 origin = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.rotation * Vector3.forward : (origin - transform.position).normalized;
			return new Ray(origin, dir);
		}
		public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
	}
}
