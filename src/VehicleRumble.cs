/*
 * Makes an object vibrate by toggling its local scale between its starting value and a small
 * offset every 0.06 seconds.
 */
using System.Collections;
using Strategy.UI;
using UnityEngine;
using UnityEngine.Serialization;

namespace Strategy
{
	public class VehicleRumble : MonoBehaviour // swaps its scale back and forth over time
	{
		const float severity = .005f;
		const float delay = .06f;

		void Start()
		{
			StartCoroutine(Rumble());
		}
		IEnumerator Rumble()
		{
			var originalScale = transform.localScale;
			var deltaScale = originalScale + transform.localRotation * Vector3.forward * severity;
			// Checked once per full cycle, after the original scale has been restored, so stopping
			// always leaves the scale unchanged.
			while (enabled)
			{
				transform.localScale = deltaScale;
				yield return new WaitForSeconds(delay);
				transform.localScale = originalScale;
				yield return new WaitForSeconds(delay);
			}
		}
	}
}
