/*
 * Base for AI behaviours: BeginTurn binds the acting PlayerAI and its team, EndTurn asks
 * TurnManager to end the turn, and Log prints only when debugThis is set.
 */
using UnityEngine;

namespace Strategy.AI {
	
	///<summary>
	/// Stores turn actions, requests certain actions
	///</summary>
	public abstract class AIModule : ArcaneBehaviour {

		protected PlayerAI ai;

		[SerializeField]
		protected bool debugThis;
		

		internal virtual void BeginTurn(PlayerAI newAi) {
			ai = newAi;
			team = ai.team;
		}
		
		protected static void EndTurn() => TurnManager.instance.TryEndTurn();

		protected void Log(string msg, Object context) {
			if(debugThis) {
				Debug.Log(msg, context);
			}
		}
	}
}
