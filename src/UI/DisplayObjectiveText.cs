/*
 * Shows one message at a time. Text pops in at double size, eases toward normal size for about a
 * second, holds one second, then fades to clear.
 */
namespace Strategy.UI {
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;

	public class DisplayObjectiveText : UGUIBehaviour {
        private static DisplayObjectiveText instance;

	    void Awake() {
	        instance = this;
	        text.text = string.Empty;
	    }

	    internal static void Show(string msg) {
	        // Does nothing until a display has run `Awake`.
	        if (!instance) return;
	        // Stops any sequence already running, so a new message restarts the animation.
	        instance.StopAllCoroutines();
	        instance.StartCoroutine(instance.Run(msg));
	    }

	    private IEnumerator Run(string msg) {
	        text.text = msg;
	        scale = Vector3.one * 2f;
            text.color = Color.white;
	        var t = 0f;

	        while (t < 1f) {
	            // Lerps from the current value by a growing `t`, so the shrink eases out.
	            scale = Vector3.Lerp(scale, Vector3.one, t);
                t += Time.deltaTime;
                yield return null;
            }

	        yield return new WaitForSeconds(1f);

            t = 0f;
            while (t < 1f) {
                text.color = Color.Lerp(text.color, Color.clear, t);
                t += Time.deltaTime;
                yield return null;
            }
        }
    }
}
