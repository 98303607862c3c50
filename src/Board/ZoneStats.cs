using UnityEngine;

namespace Strategy {
	/// <summary>
	/// Stat block of one zone type (deploy, supply, victory or tutorial).
	/// </summary>
	[CreateAssetMenu(fileName = "Zone-", menuName = "ArcaneBattalion/Zone Stat Block")]
	public class ZoneStats : ArcaneStats {
		[SerializeField, Tooltip("What the zone does")]
		private ZoneType Subtype;

		protected override Type type => Type.Zones;

		internal ZoneType subtype => Subtype;
	}
}
