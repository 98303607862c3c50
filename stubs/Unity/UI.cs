// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems, CanvasGroup) (plain C#, no engine): controls keep their values and raise their events; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems {
	public class UIBehaviour : MonoBehaviour {
		public virtual bool IsActive() => isActiveAndEnabled;
	}

	/// <summary>The last enabled EventSystem is current. Whether the pointer is on UI is the host's Host.pointerOverUI.</summary>
	public class EventSystem : UIBehaviour {
		static EventSystem active;
		public static EventSystem current => active ? active : null;

		void OnEnable() { active = this; }
		/// <summary>
		/// Disabling the current EventSystem leaves none current in this stub even while others
		/// stay enabled, while Unity then hands current to another enabled EventSystem.
		/// </summary>
		void OnDisable() { if (active == this) active = null; }

		public bool IsPointerOverGameObject() => Host.pointerOverUI;
	}

	public class BaseEventData {
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData {
		public enum InputButton { Left = 0, Right = 1 }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public InputButton button { get; set; }
		public Vector2 position { get; set; }
		public int clickCount { get; set; }
		public float clickTime { get; set; }
		public GameObject pointerEnter { get; set; }
		public GameObject pointerPress { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
}

namespace UnityEngine {
	public class CanvasGroup : Behaviour {
		[SerializeField] float m_Alpha = 1;
		public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
		[field: SerializeField] public bool interactable { get; set; } = true;
		[field: SerializeField] public bool blocksRaycasts { get; set; } = true;
	}
}

namespace UnityEngine.UI {
	public abstract class Graphic : UIBehaviour {
		[field: SerializeField] public virtual Color color { get; set; } = Color.white;
		public RectTransform rectTransform => transform as RectTransform;
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic {
		[SerializeField] string value = "";
		public virtual string text { get => value; set => this.value = value ?? ""; }
		[field: SerializeField] public int fontSize { get; set; } = 14;
	}

	public class Image : MaskableGraphic {
		[field: SerializeField] public Sprite sprite { get; set; }
	}

	public class RawImage : MaskableGraphic {
		[field: SerializeField] public Texture texture { get; set; }
	}

	/// <summary>
	/// interactable is the control's own flag; IsInteractable also asks the CanvasGroups above it.
	/// Clicks are delivered by the host calling OnPointerClick (Button, Toggle) on the control.
	/// </summary>
	public class Selectable : UIBehaviour {
		[field: SerializeField] public bool interactable { get; set; } = true;
		[field: SerializeField] public Graphic targetGraphic { get; set; }

		public virtual bool IsInteractable() {
			if (!interactable) return false;
			// Every enabled CanvasGroup above the control counts in this stub, while Unity stops
			// climbing at a group whose ignoreParentGroups is set.
			foreach (CanvasGroup g in GetComponentsInParent<CanvasGroup>()) {
				if (g.enabled && !g.interactable) return false;
			}
			return true;
		}

		/// <summary>
		/// A null event counts as a left click in this stub, while Unity's Button and Toggle read
		/// its button and so throw on null.
		/// </summary>
		protected bool Usable(PointerEventData e) => (e == null || e.button == PointerEventData.InputButton.Left) && IsActive() && IsInteractable();
	}

	public class Button : Selectable, IPointerClickHandler {
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		[field: SerializeField] public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		/// <summary>A left click on an active, interactable button raises onClick.</summary>
		public virtual void OnPointerClick(PointerEventData eventData) {
			if (Usable(eventData)) onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler {
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		[field: SerializeField] public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		/// <summary>
		/// A Toggle starts on in this stub, while one added by AddComponent in Unity starts off.
		/// </summary>
		[SerializeField] bool on = true;

		/// <summary>Setting a new value raises onValueChanged.</summary>
		public bool isOn {
			get => on;
			set {
				if (on == value) return;
				on = value;
				onValueChanged.Invoke(value);
			}
		}
		public void SetIsOnWithoutNotify(bool value) { on = value; }

		/// <summary>A left click on an active, interactable toggle flips it.</summary>
		public virtual void OnPointerClick(PointerEventData eventData) {
			if (Usable(eventData)) isOn = !on;
		}
	}

	/// <summary>value is kept between minValue and maxValue (rounded when wholeNumbers); a change raises onValueChanged.</summary>
	public class Slider : Selectable {
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		[field: SerializeField] public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		[SerializeField] float min, max = 1, val;
		[SerializeField] bool whole;

		public float minValue { get => min; set { min = value; Set(val, true); } }
		public float maxValue { get => max; set { max = value; Set(val, true); } }
		public bool wholeNumbers { get => whole; set { whole = value; Set(val, true); } }
		public float value { get => val; set => Set(value, true); }
		public float normalizedValue {
			get => Mathf.Approximately(min, max) ? 0 : Mathf.InverseLerp(min, max, value);
			set => this.value = Mathf.Lerp(min, max, value);
		}
		public void SetValueWithoutNotify(float input) => Set(input, false);

		void Set(float input, bool notify) {
			float v = Mathf.Clamp(input, Mathf.Min(min, max), Mathf.Max(min, max));
			if (whole) v = Mathf.Round(v);
			if (val == v) return;
			val = v;
			if (notify) onValueChanged.Invoke(v);
		}
	}

	public class Dropdown : Selectable {
		[Serializable]
		public class OptionData {
			public OptionData() { }
			public OptionData(string text) { this.text = text; }
			[field: SerializeField] public string text { get; set; }
		}
		[Serializable] public class DropdownEvent : UnityEvent<int> { }
		[field: SerializeField] public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
		[field: SerializeField] public Text captionText { get; set; }
		[SerializeField] List<OptionData> list = new List<OptionData>();
		public List<OptionData> options { get => list; set { list = value ?? new List<OptionData>(); RefreshShownValue(); } }
		[SerializeField] int index;

		/// <summary>Kept within the options; a change raises onValueChanged. Nothing happens while there are no options.</summary>
		public int value {
			get => index;
			set {
				if (value == index || list.Count == 0) return;
				index = Mathf.Clamp(value, 0, list.Count - 1);
				RefreshShownValue();
				onValueChanged.Invoke(index);
			}
		}

		public void RefreshShownValue() {
			OptionData o = index >= 0 && index < list.Count ? list[index] : null;
			if (captionText) captionText.text = o?.text ?? "";
		}

		public void AddOptions(List<OptionData> more) { list.AddRange(more); RefreshShownValue(); }
		public void AddOptions(List<string> more) { foreach (string s in more) list.Add(new OptionData(s)); RefreshShownValue(); }
		public void ClearOptions() { list.Clear(); index = 0; RefreshShownValue(); }
	}

	/// <summary>
	/// Setting text raises onValueChanged when it changes.
	/// The host types by ActivateInputField, setting text, then DeactivateInputField, which raises onEndEdit.
	/// </summary>
	public class InputField : Selectable {
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[field: SerializeField] public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		[field: SerializeField] public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		[field: SerializeField] public Text textComponent { get; set; }
		[field: SerializeField] public Graphic placeholder { get; set; }
		[System.NonSerialized] bool focused;
		[SerializeField] string value = "";

		public string text {
			get => value;
			// The text is stored as given in this stub, while Unity's InputField also applies its
			// character limit and content validation and drops line breaks from a single-line
			// field.
			set {
				string input = value ?? "";
				if (input == this.value) return;
				this.value = input;
				if (textComponent) textComponent.text = input;
				onValueChanged.Invoke(input);
			}
		}

		public void ActivateInputField() { focused = true; }
		public void DeactivateInputField() {
			if (!focused) return;
			focused = false;
			onEndEdit.Invoke(value);
		}
	}
}
