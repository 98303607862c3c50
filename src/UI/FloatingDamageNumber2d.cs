using System.Collections;
using UnityEngine;
using UnityEngine.UI;
namespace Strategy.UI {
/// <summary>
/// A number shown over a point in the world: suppression in the palette's suppression colour,
/// damage in the text's own colour, half again as large when critical. It rises and fades over
/// its duration, then destroys itself.
/// </summary>
public class FloatingDamageNumber2d : UGUIBehaviour {
	[SerializeField] private float duration = 1f;
	[SerializeField] private float rise = 60f; // canvas units
	internal void Init(int value, Vector3 worldPos, bool suppression, bool critical) {
		Text label = GetComponentInChildren<Text>();
		label.text = value.ToString();
		if (suppression)
			label.color = GlobalColors.barSupression;
		if (critical)
			scale *= 1.5f;
		StartCoroutine(Float(label, worldPos));
	}
	private IEnumerator Float(Text label, Vector3 worldPos) {
		Color c = label.color;
		for (float t = 0; t < 1; t += Time.deltaTime / duration) {
			// The world point is converted every frame so the number stays put while the camera moves.
			trans2D.anchoredPosition = CanvasManager.GetUIPosition(worldPos) + Vector2.up * (rise * t);
			label.color = new Color(c.r, c.g, c.b, c.a * (1 - t));
			yield return null;
		}
		Destroy(gameObject);
	}
}
}
