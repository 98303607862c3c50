/*
 * A button that sets the campaign score to a chosen value from 0 to 99 and reloads the campaign
 * map scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
namespace Strategy.UI.Campaign {
public class ResetMissionPoints : UGUIBehaviour {
	[SerializeField, Range(0, 99)] int num;
	void Awake() {
		button.onClick.AddListener(OnClick);
	}
	void OnClick() {
		Mission.campaignScore = num;
		SceneManager.LoadScene("CampaignMap");
	}
}
}
