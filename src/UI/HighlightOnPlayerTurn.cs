/*
 * Tints an image by turn. It uses the active glow during the watched player's turn, and otherwise
 * white or clear depending on `showWhenInactive`.
 */
namespace Strategy.UI {
	using UnityEngine;

	public class HighlightOnPlayerTurn : UGUIBehaviour {
        [SerializeField] private bool otherPlayer;

        [Tooltip("If true the element will be white when not player turn, if false, it will be hidden")]
        [SerializeField] private bool showWhenInactive = true;

        private Player p;

        void Update() {
            // Waits until both players exist before choosing which one to watch.
            if (Player.players.Count < 2) { return; }
            // The player is cached on the first frame that qualifies and is never re-chosen
            // afterward.
            if (p == null) p = otherPlayer ? Player.nonLocalPlayer : Player.localPlayer;
            img.color = p.isMyTurn ? GlobalColors.activeGlow : (showWhenInactive ? GlobalColors.textStandardWhite : Color.clear);
        }
    }
}
