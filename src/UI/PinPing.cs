/*
 * Repeats a ping on a mission pin. Each cycle starts opaque at zero scale, fades out while growing
 * toward twice its size over about a second, then waits two seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
namespace Strategy.UI {
public class PinPing : FloatingEntity {
	internal void Init(Campaign.MissionPin pin) {
		target = pin.transform;
		StartCoroutine(DoPing());
	}
	IEnumerator DoPing() {
		while (enabled) {
			cg.alpha = 1;
			scale = Vector3.zero;
			for (float t = 0; t < 1; t += Time.deltaTime) {
				cg.alpha = Mathf.Lerp(cg.alpha, 0, t);
				scale = Vector3.Lerp(scale, Vector3.one * 2, t);
				yield return null;
			}
			cg.alpha = 0;
			yield return new WaitForSeconds(2);
		}
	}
}
}
