/*
 * Every frame, writes the localized turn label followed by the turn number. The display is
 * one-based, so internal turn 0 reads as "1".
 */
namespace Strategy.UI {
    using I2.Loc;
    using UnityEngine;

    public class DisplayTurnNumber : UGUIBehaviour {

        private void Update() {
            text.text = string.Format("{0} {1}", ScriptLocalization.Game.TURN, TurnManager.turnNumber + 1);
        }
    }
}
