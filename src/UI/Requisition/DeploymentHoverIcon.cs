/*
 * Icon that follows the mouse while a deployment token is selected, showing that unit's portrait
 * for the local team, and turns transparent when nothing is selected.
 */
using UnityEngine;
using SolriVia;
using Strategy;
using UnityEngine.UI;

namespace Strategy.UI.Requisition
{
	public class DeploymentHoverIcon : UGUIBehaviour
	{
		void Update()
		{
			if (DeploymentUI.selected)
			{
				trans2D.position = Input.mousePosition;
				// The tilt target is Mouse X times 15, capped at 30 degrees only on the positive
				// side; LerpAngle at 20 times deltaTime eases toward it.
				trans2D.eulerAngles = new Vector3(0f, 0f, Mathf.LerpAngle(trans2D.eulerAngles.z, Mathf.Min(Input.GetAxis("Mouse X") * 15f, 30f), Time.deltaTime * 20f));
				img.sprite = Player.localPlayer.team == Team.blue ? DeploymentUI.selected.stats.bluePortrait : DeploymentUI.selected.stats.redPortrait;
				img.color = Color.white;
			}
			else
			{
				img.color = Color.clear;
			}
		}
	}
}
