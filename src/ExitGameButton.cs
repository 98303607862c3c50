/*
 * Exit button handler: sets DebugTogglesUI.showFog back to true, disconnects Photon if connected,
 * fades to a scene picked from the map and mission state, then clears both.
 */
using UnityEngine;
using UnityEngine.UI;
using Strategy;

namespace Strategy
{
	public class ExitGameButton : UGUIBehaviour
	{
		void Start()
		{
			button.onClick.AddListener(OnClick);
		}
        
		internal static void OnClick()
		{
			DebugTogglesUI.showFog = true;
            
			if (PhotonNetwork.connected)
				PhotonNetwork.Disconnect();
			// With no selected map it goes to MainMenu; with a map and an active mission it goes
			// to CampaignMap; with a map alone it goes to CustomMapSelection.
			string levelToLoad = MapManager.selectedMap == null ? "MainMenu" : MapManager.activeMission != null ? "CampaignMap" : "CustomMapSelection";
			SolriVia.ScreenFader.FadeThenLoad(0.5f, string.Empty, levelToLoad);

			// Both are cleared only after levelToLoad is chosen, because that choice reads them.
			MapManager.selectedMap = null;
			MapManager.activeMission = null;
		}
	}
}
