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
		public static EventSystem current { get => active ? active : null; set => active = value; }
		public GameObject currentSelectedGameObject { get; private set; }

		void OnEnable() { active = this; }
		void OnDisable() { if (active == this) active = null; }

		public bool IsPointerOverGameObject() => Host.pointerOverUI;
		public bool IsPointerOverGameObject(int pointerId) => Host.pointerOverUI;
		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
	}

	public class BaseEventData {
		public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
		public EventSystem eventSystem { get; }
		public bool used { get; private set; }
		public void Use() { used = true; }
		public GameObject selectedObject { get; set; }
	}

	public class PointerEventData : BaseEventData {
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public InputButton button { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 scrollDelta { get; set; }
		public int clickCount { get; set; }
		public float clickTime { get; set; }
		public int pointerId { get; set; }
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
		[field: SerializeField] public float alpha { get; set; } = 1;
		[field: SerializeField] public bool interactable { get; set; } = true;
		[field: SerializeField] public bool blocksRaycasts { get; set; } = true;
		[field: SerializeField] public bool ignoreParentGroups { get; set; }
	}
}

namespace UnityEngine.UI {
	public abstract class Graphic : UIBehaviour {
		[field: SerializeField] public virtual Color color { get; set; } = Color.white;
		[field: SerializeField] public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform => transform as RectTransform;
	}

	public abstract class MaskableGraphic : Graphic {
		[field: SerializeField] public bool maskable { get; set; } = true;
	}

	public class Text : MaskableGraphic {
		[SerializeField] string value = "";
		public virtual string text { get => value; set => this.value = value ?? ""; }
		[field: SerializeField] public int fontSize { get; set; } = 14;
		[field: SerializeField] public FontStyle fontStyle { get; set; }
		[field: SerializeField] public TextAnchor alignment { get; set; }
		[field: SerializeField] public bool supportRichText { get; set; } = true;
	}

	public class Image : MaskableGraphic {
		public enum Type { Simple, Sliced, Tiled, Filled }
		[field: SerializeField] public Sprite sprite { get; set; }
		[field: SerializeField] public Type type { get; set; }
		[field: SerializeField] public bool preserveAspect { get; set; }
		[SerializeField] float fill = 1;
		public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
	}

	public class RawImage : MaskableGraphic {
		[field: SerializeField] public Texture texture { get; set; }
		[field: SerializeField] public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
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
			foreach (CanvasGroup g in GetComponentsInParent<CanvasGroup>()) {
				if (g.enabled && !g.interactable) return false;
				if (g.ignoreParentGroups) break;
			}
			return true;
		}

		public virtual void Select() {
			if (EventSystem.current) EventSystem.current.SetSelectedGameObject(gameObject);
		}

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

	public class ToggleGroup : UIBehaviour {
		[field: SerializeField] public bool allowSwitchOff { get; set; }
	}

	public class Toggle : Selectable, IPointerClickHandler {
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		[field: SerializeField] public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		[field: SerializeField] public ToggleGroup group { get; set; }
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

		/// <summary>A left click on an active, interactable toggle flips it (a grouped toggle that is on stays on unless the group allows switching off).</summary>
		public virtual void OnPointerClick(PointerEventData eventData) {
			if (!Usable(eventData)) return;
			if (on && group && !group.allowSwitchOff) return;
			if (!on && group) {
				foreach (Toggle t in FindObjectsOfType<Toggle>())
					if (t != this && t.group == group) t.isOn = false;
			}
			isOn = !on;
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
			public OptionData(Sprite image) { this.image = image; }
			public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
			[field: SerializeField] public string text { get; set; }
			[field: SerializeField] public Sprite image { get; set; }
		}
		[Serializable] public class DropdownEvent : UnityEvent<int> { }
		[field: SerializeField] public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
		[field: SerializeField] public Text captionText { get; set; }
		[field: SerializeField] public Image captionImage { get; set; }
		[SerializeField] List<OptionData> list = new List<OptionData>();
		public List<OptionData> options { get => list; set { list = value ?? new List<OptionData>(); RefreshShownValue(); } }
		[SerializeField] int index;

		/// <summary>Kept within the options; a change raises onValueChanged. Nothing happens while there are no options.</summary>
		public int value { get => index; set => Set(value, true); }
		public void SetValueWithoutNotify(int input) => Set(input, false);

		void Set(int input, bool notify) {
			if (input == index || list.Count == 0) return;
			index = Mathf.Clamp(input, 0, list.Count - 1);
			RefreshShownValue();
			if (notify) onValueChanged.Invoke(index);
		}

		public void RefreshShownValue() {
			OptionData o = index >= 0 && index < list.Count ? list[index] : null;
			if (captionText) captionText.text = o?.text ?? "";
			if (captionImage) captionImage.sprite = o?.image;
		}

		public void AddOptions(List<OptionData> more) { list.AddRange(more); RefreshShownValue(); }
		public void AddOptions(List<string> more) { foreach (string s in more) list.Add(new OptionData(s)); RefreshShownValue(); }
		public void AddOptions(List<Sprite> more) { foreach (Sprite s in more) list.Add(new OptionData(s)); RefreshShownValue(); }
		public void ClearOptions() { list.Clear(); index = 0; RefreshShownValue(); }
	}

	/// <summary>
	/// Setting text raises onValueChanged when it changes (cut to characterLimit when that is above 0).
	/// The host types by ActivateInputField, setting text, then DeactivateInputField, which raises onEndEdit.
	/// </summary>
	public class InputField : Selectable {
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[field: SerializeField] public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		[field: SerializeField] public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		[field: SerializeField] public Text textComponent { get; set; }
		[field: SerializeField] public Graphic placeholder { get; set; }
		[field: SerializeField] public int characterLimit { get; set; }
		public bool isFocused { get; private set; }
		[SerializeField] string value = "";

		public string text { get => value; set => Set(value, true); }
		public void SetTextWithoutNotify(string input) => Set(input, false);

		void Set(string input, bool notify) {
			input ??= "";
			if (characterLimit > 0 && input.Length > characterLimit) input = input.Substring(0, characterLimit);
			if (input == value) return;
			value = input;
			if (textComponent) textComponent.text = input;
			if (notify) onValueChanged.Invoke(input);
		}

		public void ActivateInputField() { isFocused = true; Select(); }
		public void DeactivateInputField() {
			if (!isFocused) return;
			isFocused = false;
			onEndEdit.Invoke(value);
		}
	}
}

namespace UnityEngine {
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
}
