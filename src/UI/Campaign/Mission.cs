/*
 * Describes one campaign mission and keeps its progress in PlayerPrefs: a shared campaign score
 * under MissionPoints and a per-mission completion flag keyed by id. A mission is unlocked once
 * the score reaches its level, and it is current when the two are equal. Completing the current
 * mission raises the score by one, which unlocks the next level.
 */
using System;
using I2.Loc;
using UnityEngine;
namespace Strategy.UI.Campaign {
[Serializable]
class Mission {
	[SerializeField, Tooltip("Campaign score required to unlock this mission"), Range(0, 20)] internal int level;
	[SerializeField, ReadOnly] string name = "Unnamed Mission"; // Just here for ease of organisation in the inspector
	[SerializeField, ReadOnly] string description = "Missing Mission Description"; // Same
	[SerializeField] internal string id = "MISSING_ID";

	/// <summary>
	/// The getter is private, so other classes can only set the score.
	/// </summary>
	internal static int campaignScore {
		private get { return PlayerPrefs.GetInt("MissionPoints", 0); }
		set {
			PlayerPrefs.SetInt("MissionPoints", value);
		}
	}
	internal string mapPath { get { return $"Maps/Campaign/{id}.map"; } }
	string localizedName { get { return $"CampaignMap/{id}_TITLE"; } }
	string localizedDesc { get { return $"CampaignMap/{id}_DESC"; } }
	string playerPref { get { return $"{id}_COMPLETE"; } }
	internal bool missionUnlocked { get {  return campaignScore >= level; } }
	internal bool missionCurrent { get {  return campaignScore == level; } }
	internal bool missionCompleted { get { return PlayerPrefs.GetInt(playerPref, 0) == 1; } }

	internal string GetName() { return ScriptLocalization.Get(localizedName); }
	internal string GetDescription() { return ScriptLocalization.Get(localizedDesc); }

	/// <summary>
	/// Completing a mission below the current score, such as replaying level 2 with score 5, only
	/// sets its flag.
	/// </summary>
	internal void CompleteMission() {
		if (missionCurrent)
			campaignScore++;
		PlayerPrefs.SetInt(playerPref, 1);
	}
	internal void UncompleteMission() { PlayerPrefs.SetInt(playerPref, 0);}
}
}
