// Stand-in for Unity's value types (plain C#, no engine): Vector2/3, Vector3Int, Quaternion, Mathf, Color, Rect.
using System;
using System.Globalization;

namespace UnityEngine {
	public struct Vector2 : IEquatable<Vector2> {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 up => new Vector2(0, 1);
		public static Vector2 down => new Vector2(0, -1);
		public float sqrMagnitude => x * x + y * y;
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => a + (b - a) * Mathf.Clamp01(t);
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 1e-10f;
		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public bool Equals(Vector2 o) => x.Equals(o.x) && y.Equals(o.y);
		public override bool Equals(object o) => o is Vector2 v && Equals(v);
		public override int GetHashCode() => HashCode.Combine(x, y);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
	}

	public struct Vector3 : IEquatable<Vector3> {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		public float sqrMagnitude => x * x + y * y + z * z;
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
		public static Vector3 MoveTowards(Vector3 cur, Vector3 target, float maxDelta) {
			Vector3 d = target - cur; float m = d.magnitude;
			return m <= maxDelta || m == 0 ? target : cur + d / m * maxDelta;
		}
		/// <summary>Spherical interpolation: direction turns, length is interpolated linearly.</summary>
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t) {
			t = Mathf.Clamp01(t);
			float ma = a.magnitude, mb = b.magnitude;
			if (ma < 1e-6f || mb < 1e-6f) return Lerp(a, b, t);
			Vector3 na = a / ma, nb = b / mb;
			float dot = Mathf.Clamp(Dot(na, nb), -1, 1), ang = MathF.Acos(dot);
			if (ang < 1e-5f) return Lerp(a, b, t);
			float s = MathF.Sin(ang);
			Vector3 dir = na * (MathF.Sin((1 - t) * ang) / s) + nb * (MathF.Sin(t * ang) / s);
			return dir * (ma + (mb - ma) * t);
		}
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public bool Equals(Vector3 o) => x.Equals(o.x) && y.Equals(o.y) && z.Equals(o.z);
		public override bool Equals(object o) => o is Vector3 v && Equals(v);
		public override int GetHashCode() => HashCode.Combine(x, y, z);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
	}

	public struct Vector3Int {
		public int x, y, z;
		public Vector3Int(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3Int operator +(Vector3Int a, Vector3Int b) => new Vector3Int(a.x + b.x, a.y + b.y, a.z + b.z);
		public static bool operator ==(Vector3Int a, Vector3Int b) => a.x == b.x && a.y == b.y && a.z == b.z;
		public static bool operator !=(Vector3Int a, Vector3Int b) => !(a == b);
		public override bool Equals(object o) => o is Vector3Int v && this == v;
		public override int GetHashCode() => HashCode.Combine(x, y, z);
		public override string ToString() => string.Format("({0}, {1}, {2})", x, y, z);
	}

	public struct Quaternion : IEquatable<Quaternion> {
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion AngleAxis(float angle, Vector3 axis) {
			axis = axis.normalized;
			float h = angle * Mathf.Deg2Rad * 0.5f, s = MathF.Sin(h);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, MathF.Cos(h));
		}
		/// <summary>Unity's order: z first, then x, then y (all around world axes).</summary>
		public static Quaternion Euler(float x, float y, float z) =>
			AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

		public Vector3 eulerAngles {
			get {
				float m12 = 2 * (y * z - w * x);
				float ex, ey, ez;
				if (MathF.Abs(m12) > 0.99999f) {
					ex = m12 < 0 ? 90 : -90; ez = 0;
					ey = MathF.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z)) * Mathf.Rad2Deg;
				} else {
					ex = MathF.Asin(-m12) * Mathf.Rad2Deg;
					ey = MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y)) * Mathf.Rad2Deg;
					ez = MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z)) * Mathf.Rad2Deg;
				}
				return new Vector3(Mathf.Repeat(ex, 360), Mathf.Repeat(ey, 360), Mathf.Repeat(ez, 360));
			}
		}

		public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
		public static Quaternion LookRotation(Vector3 forward, Vector3 up) {
			Vector3 f = forward.normalized;
			// A zero forward gives identity silently in this stub, while Unity also logs that the
			// look rotation viewing vector is zero.
			if (f.sqrMagnitude < 1e-10f) return identity;
			Vector3 r = Vector3.Cross(up, f);
			if (r.sqrMagnitude < 1e-10f) r = Vector3.Cross(MathF.Abs(f.y) < 0.9f ? Vector3.up : Vector3.right, f);
			r = r.normalized;
			Vector3 u = Vector3.Cross(f, r);
			// Rotation matrix columns are r, u, f.
			float m00 = r.x, m11 = u.y, m22 = f.z, tr = m00 + m11 + m22;
			Quaternion q;
			if (tr > 0) {
				float s = MathF.Sqrt(tr + 1) * 2;
				q = new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
			} else if (m00 > m11 && m00 > m22) {
				float s = MathF.Sqrt(1 + m00 - m11 - m22) * 2;
				q = new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			} else if (m11 > m22) {
				float s = MathF.Sqrt(1 + m11 - m00 - m22) * 2;
				q = new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
			} else {
				float s = MathF.Sqrt(1 + m22 - m00 - m11) * 2;
				q = new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, 0.25f * s, (r.y - u.x) / s);
			}
			return q.Normalized();
		}

		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
		public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
			t = Mathf.Clamp01(t);
			if (Dot(a, b) < 0) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			return new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t).Normalized();
		}
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
			t = Mathf.Clamp01(t);
			float d = Dot(a, b);
			if (d < 0) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); d = -d; }
			if (d > 0.9995f) return Lerp(a, b, t);
			float ang = MathF.Acos(d), s = MathF.Sin(ang), wa = MathF.Sin((1 - t) * ang) / s, wb = MathF.Sin(t * ang) / s;
			return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
		}
		Quaternion Normalized() {
			float m = MathF.Sqrt(x * x + y * y + z * z + w * w);
			return m < 1e-10f ? identity : new Quaternion(x / m, y / m, z / m, w / m);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		public static Vector3 operator *(Quaternion q, Vector3 v) {
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2;
			return v + t * q.w + Vector3.Cross(u, t);
		}
		public bool Equals(Quaternion o) => x.Equals(o.x) && y.Equals(o.y) && z.Equals(o.z) && w.Equals(o.w);
		public override bool Equals(object o) => o is Quaternion q && Equals(q);
		public override int GetHashCode() => HashCode.Combine(x, y, z, w);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
	}

	public static class Mathf {
		public const float PI = MathF.PI, Deg2Rad = MathF.PI / 180f, Rad2Deg = 180f / MathF.PI;
		public const float Infinity = float.PositiveInfinity;
		public static float Sin(float f) => MathF.Sin(f);
		public static float Cos(float f) => MathF.Cos(f);
		public static float Sqrt(float f) => MathF.Sqrt(f);
		public static float Exp(float f) => MathF.Exp(f);
		public static int Abs(int i) => Math.Abs(i);
		public static float Min(float a, float b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Round(float f) => MathF.Round(f, MidpointRounding.ToEven);
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => Clamp(v, 0, 1);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float InverseLerp(float a, float b, float v) => a != b ? Clamp01((v - a) / (b - a)) : 0;
		public static float Repeat(float t, float length) => Clamp(t - MathF.Floor(t / length) * length, 0, length);
		public static float DeltaAngle(float cur, float target) { float d = Repeat(target - cur, 360); return d > 180 ? d - 360 : d; }
		public static float LerpAngle(float a, float b, float t) => a + DeltaAngle(a, b) * Clamp01(t);
		public static float SmoothStep(float from, float to, float t) {
			t = Clamp01(t); t = -2 * t * t * t + 3 * t * t;
			return to * t + from * (1 - t);
		}
		public static bool Approximately(float a, float b) =>
			MathF.Abs(b - a) < MathF.Max(1e-6f * MathF.Max(MathF.Abs(a), MathF.Abs(b)), float.Epsilon * 8);
	}

	public struct Color : IEquatable<Color> {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public static Color white => new Color(1, 1, 1);
		public static Color black => new Color(0, 0, 0);
		public static Color red => new Color(1, 0, 0);
		public static Color green => new Color(0, 1, 0);
		public static Color yellow => new Color(1, 0.92156863f, 0.015686275f);
		public static Color grey => new Color(0.5f, 0.5f, 0.5f);
		public static Color clear => new Color(0, 0, 0, 0);
		public static Color Lerp(Color x, Color y, float t) {
			t = Mathf.Clamp01(t);
			return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
		}
		/// <summary>
		/// The summed absolute channel difference must be under 1e-5 in this stub, while Unity
		/// compares the Euclidean distance; channels each off by 0.000004 sum to 1.6e-5 and differ
		/// here, though their distance of 8e-6 is equal in Unity.
		/// </summary>
		public static bool operator ==(Color x, Color y) => MathF.Abs(x.r - y.r) + MathF.Abs(x.g - y.g) + MathF.Abs(x.b - y.b) + MathF.Abs(x.a - y.a) < 1e-5f;
		public static bool operator !=(Color x, Color y) => !(x == y);
		public bool Equals(Color o) => r.Equals(o.r) && g.Equals(o.g) && b.Equals(o.b) && a.Equals(o.a);
		public override bool Equals(object o) => o is Color c && Equals(c);
		public override int GetHashCode() => HashCode.Combine(r, g, b, a);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
	}

	/// <summary>Only the name: a game script aliases it.</summary>
	public struct Rect { }
}
