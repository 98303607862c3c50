// Stand-in for Unity's Random, Screen, Resolution, QualitySettings, SystemInfo and KeyCode (plain C#, no engine): plain values that remember what is set.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {
	/// <summary>Deterministic xorshift128 generator; InitState makes the sequence repeatable.</summary>
	public static class Random {
		static uint s0, s1, s2, s3;
		static Random() { InitState(Environment.TickCount); }

		public static void InitState(int seed) {
			s0 = (uint)seed;
			s1 = s0 * 1812433253u + 1;
			s2 = s1 * 1812433253u + 1;
			s3 = s2 * 1812433253u + 1;
		}

		static uint Next() {
			uint t = s0 ^ (s0 << 11);
			s0 = s1; s1 = s2; s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		/// <summary>A float in [0, 1], both ends included.</summary>
		public static float value => (Next() & 0x7FFFFF) / (float)0x7FFFFF;

		/// <summary>An int from min (included) to max (excluded); min when they are equal.</summary>
		public static int Range(int min, int max) {
			long span = (long)max - min;
			if (span == 0) return min;
			if (span > 0) return (int)(min + (long)(Next() % (ulong)span));
			return (int)(min - (long)(Next() % (ulong)-span));
		}

		public static float Range(float min, float max) => min + (max - min) * value;

		public static Vector3 insideUnitSphere {
			get {
				while (true) {
					var v = new Vector3(value * 2 - 1, value * 2 - 1, value * 2 - 1);
					if (v.sqrMagnitude <= 1) return v;
				}
			}
		}

	}

	public struct Resolution : IEquatable<Resolution> {
		public int width, height, refreshRate;
		public bool Equals(Resolution o) => width == o.width && height == o.height && refreshRate == o.refreshRate;
		public override bool Equals(object o) => o is Resolution r && Equals(r);
		public override int GetHashCode() => HashCode.Combine(width, height, refreshRate);
		public override string ToString() => string.Format("{0} x {1} @ {2}Hz", width, height, refreshRate);
	}

	public enum FullScreenMode { FullScreenWindow, Windowed }

	/// <summary>A pretend display, 1920x1080 full screen at 60 Hz at first, whose modes list 1280x720 at two refresh rates and
	/// 1920x1080 at 144 Hz alone, as a display's list may; SetResolution and fullScreen keep the values in
	/// PlayerPrefs ("ScreenWidth", "ScreenHeight", "ScreenMode"), as the player keeps them from one run to the next.</summary>
	public static class Screen {
		static readonly Resolution[] modes = {
			R(1280, 720, 50), R(1280, 720), R(1366, 768), R(1600, 900), R(1920, 1080, 144), R(2560, 1440),
		};
		static Resolution R(int w, int h, int hz = 60) => new Resolution { width = w, height = h, refreshRate = hz };
		static Resolution current => R(PlayerPrefs.GetInt("ScreenWidth", 1920), PlayerPrefs.GetInt("ScreenHeight", 1080));
		static FullScreenMode mode => (FullScreenMode)PlayerPrefs.GetInt("ScreenMode", (int)FullScreenMode.FullScreenWindow);

		public static int width => current.width;
		public static int height => current.height;
		public static Resolution[] resolutions => (Resolution[])modes.Clone();
		public static Resolution currentResolution => current;
		public static bool fullScreen {
			get => mode != FullScreenMode.Windowed;
			set => SetResolution(width, height, value);
		}

		public static void SetResolution(int width, int height, bool fullscreen) =>
			SetResolution(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);
		public static void SetResolution(int width, int height, FullScreenMode fullscreenMode) {
			PlayerPrefs.SetInt("ScreenWidth", width);
			PlayerPrefs.SetInt("ScreenHeight", height);
			PlayerPrefs.SetInt("ScreenMode", (int)fullscreenMode);
		}
	}

	public enum ShadowQuality { Disable, HardOnly, All }
	public enum ShadowResolution { Low, High }

	public static class QualitySettings {
		public static int vSyncCount = 1;
		public static ShadowQuality shadows = ShadowQuality.All;
		public static ShadowResolution shadowResolution = ShadowResolution.High;
		public static int masterTextureLimit;
	}

	public static class SystemInfo {
		/// <summary>A stable hex id made from the machine and user names.</summary>
		public static string deviceUniqueIdentifier {
			get {
				byte[] h = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(h).ToLowerInvariant();
			}
		}
		public static string graphicsDeviceName => "Null Device";
		public static string processorType => Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? "CPU";
		/// <summary>Memory in megabytes.</summary>
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
	}

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
		Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
	}
}
