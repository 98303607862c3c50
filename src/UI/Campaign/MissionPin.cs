/*
 * Shows a campaign mission on the map. A pin is hidden while its mission is locked. A completed
 * mission's pin turns green with a star, and the current mission's pin turns orange with a
 * crosshair and a ping. Pins are numbered by sibling order, and clicking a pin that is not under
 * UI opens the mission panel.
 */
using SolriVia;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
namespace Strategy.UI.Campaign {
public class MissionPin : SuperBehaviour {
	internal static MissionPin highestLevel;

	[SerializeField] internal Mission mission;
	[SerializeField] SpriteRenderer crosshair;
	[SerializeField] SpriteRenderer star;

	Text text;
	void Awake() {
		if (!mission.missionUnlocked) {
			gameObject.SetActive(false);
			return;
		}
		text = GetComponentInChildren<Text>();
		if(text)
			text.text = $"{(transform.GetSiblingIndex() + 1)}";
		star.gameObject.SetActive(false);
		crosshair.gameObject.SetActive(false);
		if (mission.missionCompleted) {
			mat.color = new Color(.5f, 1f, 0);
			star.gameObject.SetActive(true);
		}
		else if (mission.missionCurrent) {
			PinPingPool.Spawn(this);
			mat.color = new Color(1f, .5f, .25f);
			crosshair.gameObject.SetActive(true);
		}
		// highestLevel keeps the first pin to wake and is replaced by any later pin with a higher
		// level that is not completed.
		if (!highestLevel || (highestLevel.mission.level < mission.level && !mission.missionCompleted))
			highestLevel = this;
	}
	void OnMouseOver() {
		if (eventSystem && eventSystem.IsPointerOverGameObject())
			return;
		if (Input.GetMouseButtonDown(0)) {
			// Holding Delete while clicking clears the mission's completion flag before the panel
			// opens.
			if (Input.GetKey(KeyCode.Delete))
				mission.UncompleteMission();
			MissionPanel.SelectMissionPin(this);
		}
	}
}
}
