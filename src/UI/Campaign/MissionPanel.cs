/*
 * Runs the campaign map's mission panel. A pin calls SelectMissionPin, which moves the camera,
 * fills the panel from the mission, loads its map as the selected map and animates the panel in.
 * The panel's button starts the mission by fading the screen, then loading the requisition menu if
 * the map has requisition points and the game otherwise. Start must run first, because it sets the
 * static instance that SelectMissionPin calls through.
 */
using System.Collections;
using SolriVia;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
namespace Strategy.UI.Campaign {
public class MissionPanel : UGUIBehaviour {
	private static MissionPanel instance;
	private static MissionPin selectedPin;
	[SerializeField] Text nameText;
	[SerializeField] Text descText;
	[SerializeField] RawImage preview;
	void Start() {
		// One second after start, holding Delete resets the campaign score to 0 and reloads the
		// map scene.
		Invoke(nameof(CheckCampaignWipe), 1);
		instance = this;
		button.onClick.AddListener(CommenceMission);
		// The panel starts hidden at double scale, transparent and not clickable, until a mission
		// is selected.
		scale = Vector3.one * 2;
		cg.alpha = 0;
		cg.interactable = cg.blocksRaycasts = false;
		CamRig.SetCampaignMapBounds();
	}
	private void CheckCampaignWipe() {
		if (Input.GetKey(KeyCode.Delete)) {
			Debug.Log("Wiping campaign score");
			Mission.campaignScore = 0;
			SceneManager.LoadScene("CampaignMap");
		}
		else
			Debug.Log("NOT wiping campaign score");
	}
	internal static void SelectMissionPin(MissionPin pin) {
		CamRig.Summon(pin.pos);
		selectedPin = pin;
		instance.SelectMission(pin.mission);
	}
	void SelectMission(Mission mission) {
		bool valid = !string.IsNullOrWhiteSpace(mission.mapPath);
		cg.interactable = cg.blocksRaycasts = true;
		nameText.text = mission.GetName();
		descText.text = mission.GetDescription();
		button.interactable = valid;
		preview.color = valid ? Color.white : Color.clear;
		if (valid) {
			MapManager.selectedMap = LoadAllMaps.LoadMapFile(mission.mapPath, MapType.included);
			preview.texture = MapManager.selectedMap.preview;
		}
		StartCoroutine(ShowPanel());
	}
	IEnumerator ShowPanel() {
		for (float t = 0; t < 1; t += Time.deltaTime) {
			// Each frame lerps from the current value, so scale reaches 1 by t = 0.1 s and alpha
			// reaches 1 by 0.05 s.
			scale = Vector3.Lerp(scale, Vector3.one, t * 10);
			cg.alpha = Mathf.Lerp(cg.alpha, 1, t * 20);
			yield return null;
		}
	}
	void CommenceMission() {
		StartCoroutine(MissionStart());
	}
	static IEnumerator MissionStart() {
		if (!selectedPin)
			yield break;
		PlayFMOD("event:/SFX/UI/Game_Start");
		CamRig.Zoom(selectedPin.pos);
		yield return ScreenFader.Fade(2, "Loading...");
		// The active mission is set after the fade, just before the scene load.
		MapManager.activeMission = selectedPin.mission;
		Player.InitSinglePlayer();
		if (MapManager.selectedMap.reqPoints > 0)
			SceneManager.LoadScene("RequisitionMenu");
		else
			SceneManager.LoadScene("Game");
	}
}
}
