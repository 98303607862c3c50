using System.Collections;
using UnityEngine;
using UnityEngine.UI;
namespace Strategy.UI {
/// <summary>
/// Banner announcing whose turn begins: shows the title on the team's colour, holds, then fades.
/// Needs a CanvasGroup on its object; the colour goes to its Image and the title to the Text in
/// its children.
/// </summary>
public class TurnRibbon : UGUIBehaviour {
	private static TurnRibbon instance;
	[SerializeField] private float holdTime = 1.5f;
	[SerializeField] private float fadeTime = 0.5f;
	private Text title;
	private void Awake() {
		instance = this;
		title = GetComponentInChildren<Text>();
		cg.alpha = 0;
	}
	/// <summary>
	/// A new title cuts the current one short. Does nothing when the scene has no ribbon.
	/// </summary>
	internal static void Show(string msg, Color colour) {
		if (!instance)
			return;
		instance.StopAllCoroutines();
		instance.StartCoroutine(instance.Run(msg, colour));
	}
	private IEnumerator Run(string msg, Color colour) {
		if (title)
			title.text = msg;
		if (img)
			img.color = colour;
		else if (title)
			title.color = colour;
		cg.alpha = 1;
		yield return new WaitForSeconds(holdTime);
		for (float t = 0; t < 1; t += Time.deltaTime / fadeTime) {
			cg.alpha = 1 - t;
			yield return null;
		}
		cg.alpha = 0;
	}
}
}
