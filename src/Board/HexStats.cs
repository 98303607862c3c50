using UnityEngine;

namespace Strategy {
	/// <summary>
	/// Stat block of one terrain type: how high it stands, how much cover it gives and what it
	/// costs to enter.
	/// </summary>
	[CreateAssetMenu(fileName = "Hex-", menuName = "ArcaneBattalion/Hex Stat Block")]
	public class HexStats : ArcaneStats {
		[SerializeField, Range(-3, 3), Tooltip("Added to the vision range of a unit standing here")]
		private int Elevation;
		[SerializeField, Range(0, 1), Tooltip("Share of incoming damage the terrain absorbs, e.g. 0.25")]
		private float CoverBonus;
		[SerializeField, Tooltip("No unit can enter this terrain")]
		private bool Impassable;
		[SerializeField, Tooltip("Entering this terrain ends the unit's move")]
		private bool Sticky;
		[SerializeField, Range(0, 10), Tooltip("Move points spent to enter this terrain")]
		private int MovePrice = 1;

		protected override Type type => Type.Terrain;

		internal int elevation => Elevation;
		internal float coverBonus => CoverBonus;
		internal bool impassable => Impassable;
		internal bool sticky => Sticky;
		internal int movePrice => MovePrice;
	}
}
