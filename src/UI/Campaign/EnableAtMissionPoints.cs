/*
 * Keeps this object active only while the linked pin's mission is unlocked and not yet completed,
 * checked once on Awake.
 */
using UnityEngine;
namespace Strategy.UI.Campaign {
public class EnableAtMissionPoints : MonoBehaviour {
	[SerializeField] MissionPin pin;
	void Awake() {
		gameObject.SetActive(pin && pin.mission.missionUnlocked && !pin.mission.missionCompleted);
	}
}
}
