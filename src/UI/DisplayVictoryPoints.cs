/*
 * Shows one player's victory points as "points/goal", with `index` choosing the player. While that
 * player is one point short of the goal, the text colour pulses toward white.
 */
namespace Strategy.UI {
	using UnityEngine;

	public class DisplayVictoryPoints : UGUIBehaviour {

        [SerializeField] [Range(0, 1)] private int index;

	    private Color normalColor;

	    void Start() {
	        normalColor = text.color;
	    }

	    void Update() {
	        // Skips frames until enough players exist for `index`.
	        if (Player.players.Count <= index) return;
	        text.text = string.Format("{0}/{1}", Player.players[index].victoryPoints, Player.players[index].vpGoal);
	        // `Mathf.Sin` swings between -1 and 1, and `Color.Lerp` clamps its factor, so half of
	        // each cycle holds the normal colour.
	        if (Player.players[index].victoryPoints == Player.players[index].vpGoal - 1)
	            text.color = Color.Lerp(normalColor, Color.white, Mathf.Sin(Time.time * 5f));
	    }
    }
}
