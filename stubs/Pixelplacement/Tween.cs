// Stand-in for Pixelplacement's Tween (plain C#): LocalScale animates a transform's local scale over the
// following frames, after an optional delay, shaped by an easing curve (here a function of 0..1).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pixelplacement {
	public static class Tween {
		/// <summary>Overshoots the end value, then settles on it.</summary>
		public static Func<float, float> EaseSpring => t => 1 - Mathf.Cos(t * Mathf.PI * 2.5f) * Mathf.Exp(-6 * t);
		/// <summary>Starts slowly and speeds up.</summary>
		public static Func<float, float> EaseIn => t => t * t * t;
		public static Func<float, float> EaseLinear => t => t;

		public enum LoopType { None }

		// The running scale tween of each transform: a newer one that starts takes over from it.
		static readonly Dictionary<Transform, object> running = new Dictionary<Transform, object>(ReferenceEqualityComparer.Instance);

		/// <summary>Scales target from its local scale at the tween's start to endValue in duration seconds,
		/// starting after delay seconds; the callbacks run at the start and at the end.</summary>
		public static void LocalScale(Transform target, Vector3 endValue, float duration, float delay, Func<float, float> easeCurve = null,
			LoopType loop = LoopType.None, Action startCallback = null, Action completeCallback = null, bool obeyTimescale = true) {
			SdkRunner.Run(Scale(target, endValue, duration, delay, easeCurve ?? EaseLinear, startCallback, completeCallback, obeyTimescale));
		}

		static IEnumerator Scale(Transform target, Vector3 end, float duration, float delay, Func<float, float> ease,
			Action startCallback, Action completeCallback, bool obeyTimescale) {
			var me = new object();
			bool Mine() => target && running.TryGetValue(target, out object o) && o == me;
			for (float waited = 0; waited < delay; waited += obeyTimescale ? Time.deltaTime : Time.unscaledDeltaTime) {
				yield return null;
			}
			if (!target) yield break;
			running[target] = me;
			startCallback?.Invoke();
			Vector3 start = target.localScale;
			for (float t = 0; t < duration; t += obeyTimescale ? Time.deltaTime : Time.unscaledDeltaTime) {
				if (!Mine()) break;
				target.localScale = start + (end - start) * ease(t / duration);
				yield return null;
			}
			bool finished = Mine();
			if (running.TryGetValue(target, out object cur) && cur == me) running.Remove(target);
			if (!finished) yield break;
			target.localScale = end;
			completeCallback?.Invoke();
		}
	}
}
