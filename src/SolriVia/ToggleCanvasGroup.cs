/*
 * Hides or shows this object's canvas group when the key, Backslash by default, is pressed while
 * Right Ctrl is held, changing alpha, interactivity and raycast blocking together.
 */
using UnityEngine;
using SolriVia;

namespace SolriVia
{
	public class ToggleCanvasGroup : UGUIBehaviour
	{
		[Tooltip("Hit this key while holding Right Ctrl to toggle")]
		KeyCode key = KeyCode.Backslash;

		bool active = true;

		void Update()
		{
			if (Input.GetKey(KeyCode.RightControl) && Input.GetKeyDown(key))
			{
				active = !active;

				cg.alpha = active ? 1 : 0;
				cg.interactable = active;
				cg.blocksRaycasts = active;
			}
		}
	}
}
