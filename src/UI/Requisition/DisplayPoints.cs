/*
 * Shows the local player's forcePoints in the inherited text, refreshed every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Strategy.UI.Requisition
{
	public class DisplayPoints : UGUIBehaviour
	{
		void Update ()
		{
			text.text = Player.localPlayer.forcePoints.ToString();
		}
	}
}
