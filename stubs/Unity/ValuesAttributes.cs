// Stand-in for Unity's script attributes, UnityEngine.Events, UnityEngine.Assertions and UnityEngine.Serialization (plain C#, no engine).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	public sealed class HideInInspector : Attribute { }

	public abstract class PropertyAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : PropertyAttribute {
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : PropertyAttribute {
		public readonly string tooltip;
		public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : PropertyAttribute {
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class MultilineAttribute : PropertyAttribute {
		public readonly int lines;
		public MultilineAttribute(int lines = 3) { this.lines = lines; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute {
		public string fileName { get; set; }
		public string menuName { get; set; }
		public int order { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

	public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }

	/// <summary>Marks a static method the engine runs once, after the first scene loads.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class RuntimeInitializeOnLoadMethodAttribute : Attribute {
		public RuntimeInitializeLoadType loadType { get; }
		public RuntimeInitializeOnLoadMethodAttribute() : this(RuntimeInitializeLoadType.AfterSceneLoad) { }
		public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
	}
}

namespace UnityEngine.Serialization {
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class FormerlySerializedAsAttribute : Attribute {
		public string oldName { get; }
		public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
	}
}

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary>Runtime listeners (not copied by Instantiate) are called in the order they were added; one that throws is logged and the rest still run.</summary>
	[Serializable]
	public abstract class UnityEventBase {
		[NonSerialized] List<Delegate> calls;
		protected List<Delegate> listeners => calls ??= new List<Delegate>();
		public void RemoveAllListeners() => listeners.Clear();
		protected void Call(params object[] args) {
			foreach (Delegate d in listeners.ToArray()) {
				try {
					d.DynamicInvoke(args);
				} catch (System.Reflection.TargetInvocationException e) {
					Debug.LogException(e.InnerException ?? e);
				}
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase {
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void RemoveListener(UnityAction call) => listeners.Remove(call);
		public void Invoke() => Call();
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase {
		public void AddListener(UnityAction<T0> call) => listeners.Add(call);
		public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
		public void Invoke(T0 arg0) => Call(arg0);
	}
}

namespace UnityEngine.Assertions {
	public class AssertionException : Exception {
		public AssertionException(string message, string userMessage) : base(userMessage == null ? message : message + "\n" + userMessage) { }
	}

	/// <summary>Failed checks throw an AssertionException.</summary>
	public static class Assert {
		static void Check(bool ok, string what, string message) {
			if (!ok) throw new AssertionException("Assertion failure. " + what, message);
		}
		public static void IsTrue(bool condition, string message = null) => Check(condition, "Value was False", message);
	}
}
