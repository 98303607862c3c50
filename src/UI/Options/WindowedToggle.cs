/*
 * Toggle that mirrors Screen.fullScreen and sets fullscreen to its own value, so the toggle being
 * on means fullscreen.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Strategy.UI.Options
{
	public class WindowedToggle : UGUIBehaviour
	{
		void Start ()
		{
			toggle.isOn = Screen.fullScreen;
			toggle.onValueChanged.AddListener(OnClick);
		}
		
		static void OnClick(bool value)
		{
			Screen.fullScreen = value;
		}
	}
}
