/*
 * Plays its turns through TurnManager's active AI module after the normal turn start, unless some
 * player has already won.
 */
using Strategy.AI;
using UnityEngine;

namespace Strategy {
	
	///<summary>
	/// Player whose turns are played by the active AI module
	///</summary>
	public class PlayerAI : Player {

		internal override void BeginTurn() {
			
			base.BeginTurn();
			
			foreach(Player player in players) {
				if (player.victorious) {
					return;
				}
			}
			
			TurnManager.instance.activeAIModule.BeginTurn(this);
		}
	}
}
