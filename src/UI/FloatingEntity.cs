using UnityEngine;
namespace Strategy.UI {
/// <summary>
/// A UI element under CanvasManager's floating parent that stays over its target in the world.
/// </summary>
public class FloatingEntity : UGUIBehaviour {
	internal Transform target;
	protected virtual void LateUpdate() {
		if (target)
			trans2D.anchoredPosition = CanvasManager.GetUIPosition(target.position);
	}
}
}
