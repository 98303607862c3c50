/*
 * Spawns a new PinPing under the singleton for a pin and does nothing when no prefab is set; each
 * call instantiates a new ping.
 */
using UnityEngine;
using SolriVia;
namespace Strategy.UI {
public class PinPingPool : Singleton<PinPingPool> {
	[SerializeField] PinPing prefab;
	internal static void Spawn(Campaign.MissionPin pin) {
		if (!instance.prefab)
			return;
		PinPing pp = Instantiate(instance.prefab, instance.transform);
		pp.Init(pin);
	}
}
}
