/*
 * Registers each team's star display in a two-slot static array indexed by team. Other code can
 * then reach that team's `stars` list.
 */
namespace Strategy.UI {
	using System.Collections.Generic;
	using UnityEngine;

	public class DisplayVictoryStars : UGUIBehaviour {
        internal static readonly DisplayVictoryStars[] anchors = new DisplayVictoryStars[2];

        [SerializeField] private Team team;

        internal readonly List<VictoryStar> stars = new List<VictoryStar>();

	    void Awake() {
	        // The team cast must be 0 or 1 to fit the two slots.
	        anchors[(int) team] = this;
	    }
    }
}
