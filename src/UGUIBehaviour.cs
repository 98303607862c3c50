using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// SuperBehaviour for UI elements: the UI components on the same object, each looked up once on
/// first use (null when the object has none).
/// </summary>
public class UGUIBehaviour : SuperBehaviour {
	private Text _text;
	private Button _button;
	private Toggle _toggle;
	private Slider _slider;
	private Dropdown _dropdown;
	private Image _img;
	private RawImage _raw;
	private CanvasGroup _cg;
	private RectTransform _trans2D;
	internal Text text => _text ? _text : _text = GetComponent<Text>();
	internal Button button => _button ? _button : _button = GetComponent<Button>();
	internal Toggle toggle => _toggle ? _toggle : _toggle = GetComponent<Toggle>();
	internal Slider slider => _slider ? _slider : _slider = GetComponent<Slider>();
	internal Dropdown dropdown => _dropdown ? _dropdown : _dropdown = GetComponent<Dropdown>();
	internal Image img => _img ? _img : _img = GetComponent<Image>();
	internal RawImage raw => _raw ? _raw : _raw = GetComponent<RawImage>();
	internal CanvasGroup cg => _cg ? _cg : _cg = GetComponent<CanvasGroup>();
	internal RectTransform trans2D => _trans2D ? _trans2D : _trans2D = GetComponent<RectTransform>();
	/// <summary>
	/// True in a networked match (ArcaneBehaviour.online).
	/// </summary>
	internal static bool online => Strategy.ArcaneBehaviour.online;
}
