/*
 * Defines a unit's stat block as a Unity asset made from the editor's Create menu. Its values are
 * set in the inspector through private serialized fields with sliders and tooltips, and game code
 * reads them through the internal read-only properties at the bottom. Most properties return a
 * field as is. A few derive values: whether the unit is armoured, a fresh random suppression roll,
 * full FMOD event paths, the art prefab for a team, and a description term key.
 */
using UnityEngine;
using UnityEngine.Serialization;
using Strategy.UI;

namespace Strategy
{
	[CreateAssetMenu(fileName = "Unit-", menuName = "ArcaneBattalion/Unit Stat Block")]
	public class UnitStats : ArcaneStats
	{
		[SerializeField] [Tooltip("Indirect attacks don't get countered but only deal suppression damage")]
		private ATTACKTYPE AttackType;

		[SerializeField] [Tooltip("Alters how this unit spends move points on different terrain")]
		private MOVETYPE MoveType;

		[SerializeField] [Tooltip("Faction-specific art prefabs for this unit")]
		private GameObject BlueArt;
		[SerializeField] [Tooltip("Faction-specific art prefabs for this unit")]
		private GameObject RedArt;

		[SerializeField] [Tooltip("(Optional) Projectile launched when attacking")]
		private Projectile ProjectilePrefab;
		/// <summary>
		/// Not serialized, so it is the same for every asset; it is exposed through the static
		/// attacksPerTurn.
		/// </summary>
		const int AttacksPerTurn = 1;

		[SerializeField] [Tooltip("(Optional) Emit a standalone sparkler effect at the muzzle on fire")]
		private string MuzzleSparkler = string.Empty;

		[Header("Ranges")]
		[SerializeField] [Range(0, 10)] [Tooltip("How far this unit can shoot, melee is 0")]
		private int AttackRange = 2;
		[SerializeField] [Range(0, 10)] [Tooltip("Unit can't attack any -closer- than this distance, usually only used for indirect fire units. This number is inclusive; a unit with a min range of 2 can attack 2 hexes away.")]
		private int MinAttackRange;
		[SerializeField] [Range(0, 10)] [Tooltip("How far can this unit retaliate? Usually same as attack range")]
		private int CounterRange = 2;
		[SerializeField] [Range(0, 10)] [Tooltip("How far this unit can see in hexes")]
		private const int VisionRange = 2;

		[Header("Movement")]
		[SerializeField] [Range(0.1f, 5)] [Tooltip("Cosmetic variable determining how quickly this unit moves between hexes. Default value 2 makes a 1 hex move take 0.5 seconds.")]
		private float MoveSpeed = 2;
		[SerializeField] [Range(0, 10)] [Tooltip("How far this unit can move in a single turn")]
		private int MoveRange = 1;

		[Header("Armour and Armour Pen")]
		[SerializeField] [Range(0, 3)] [Tooltip("Flat damage reduction applied to incoming damage")]
		private int Armour;
		[SerializeField] [Range(0, 3)] [Tooltip("Flat bonus damage dealt to units that have armour")]
		private int ArmourPen;

		[Header("Hitpoints")]
		[SerializeField] [Range(0, 10)] [Tooltip("How many hits this unit can take before being eliminated")]
		private int Hp = 10;

		[Header("Suppression Damage")]
		[SerializeField] [Range(0, 10)] [Tooltip("Suppression dealt when attacking, randomized between min and max")]
		private int MinSuppressDamage;
		[SerializeField] [Range(0, 10)] [Tooltip("Suppression dealt when attacking, randomized between min and max")]
		private int MaxSuppressDamage;

		[Header("Special Abilities")]
		[SerializeField] [Tooltip("If flagged this unit can be ordered to dig in")]
		private bool CanDigIn = true;
		/// <summary>
		/// Assets that stored this value under the key CannotMoveAndShoot still load it into
		/// Deploys.
		/// </summary>
		[FormerlySerializedAs("CannotMoveAndShoot")] [SerializeField] [Tooltip("If flagged this unit can't move and shoot in the same turn")]
		private bool Deploys;
		[SerializeField] [Tooltip("If flagged this unit always attacks indirect units as if at full strength")]
		private bool Flanker;
		[SerializeField] [Tooltip("If flagged this unit always attacks as if at full strength")]
		private bool Fury;

		[Header("Fuel (Currently unused)")]
		[SerializeField] [Range(0, 20)] [Tooltip("(NYI) How much fuel can this unit carry?")]
		private int FuelCapacity;
		[SerializeField] [Tooltip("(NYI) Does this unit need to consume fuel to move?")]
		private bool ConsumeFuel;
		[SerializeField] [Tooltip("(NYI) Will this unit transfer it's fuel to adjacent units?")]
		private bool Resupplies;

		[Header("Meta Stats")]
		[FormerlySerializedAs("BattleCost")] [SerializeField] [Range(1, 6)] [Tooltip("How much one of these units costs to requisition")]
		private int PointCost = 1;
		[SerializeField] [Range(1, 3)] [Tooltip("Maximum number of this unit type a player can requisition in one game")]
		private int BuyLimit = 3;

		[Header("FMOD Properties")]
		[SerializeField] private string ShootEvent = "Infantry_Shoot";
		/// <summary>
		/// Joined to ShootEvent by shootEvent, so the default value becomes
		/// event:/SFX/Unit/Shoot/Infantry_Shoot.
		/// </summary>
		const string attackEventPath = "event:/SFX/Unit/Shoot/";
		[SerializeField] private string MoveEvent = "Footsoldier_Movement";
		const string moveEventPath = "event:/SFX/Unit/Movement/";
		/// <summary>
		/// Unlike the shoot and move events, this is read directly as a field and gets no path
		/// prefix.
		/// </summary>
		[SerializeField] internal string dieSoundEvent = string.Empty;

		[Header("Terrain Bitmasks ((Shown by Custom Editor))")]
		[HideInInspector] [SerializeField] private int TraversableTerrainMask = -1;
		[HideInInspector] [SerializeField] private int EasyTerrainMask = 0;

		internal enum ATTACKTYPE
		{
			direct,
			indirect
		}
		internal enum MOVETYPE
		{
			foot,
			wheeled,
			tracked,
		};

		protected override Type type { get { return Type.Units; } }
		/// <summary>
		/// Returns a term key, not a translation: with type printing as Units and LocalizationID
		/// Rifle, the result is Units/Rifle_DESC.
		/// </summary>
		internal string localizedDescription { get { return string.Format("{0}/{1}_DESC", type.ToString(), LocalizationID); } }

		internal ATTACKTYPE attackType { get { return AttackType; } }
		internal MOVETYPE moveType { get { return MoveType; } }
		/// <summary>
		/// Team.none, or any value other than blue or red, gets null, so callers must handle a
		/// missing prefab.
		/// </summary>
		internal GameObject ArtPrefab(Team t)
		{
			switch (t)
			{
			case Team.blue:
				return BlueArt;
			case Team.red:
				return RedArt;
			default:
				return null;
			};
		}
		internal string muzzleSparkler { get { return MuzzleSparkler; } }
		internal Projectile projectilePrefab { get { return ProjectilePrefab; } }
		internal static int attacksPerTurn { get { return AttacksPerTurn; } }
		internal int attackRange { get { return AttackRange; } }
		internal int minAttackRange { get { return MinAttackRange; } }
		internal int counterRange { get { return CounterRange; } }
		internal float moveSpeed { get { return MoveSpeed; } }
		internal int moveRange { get { return MoveRange; } }
		/// <summary>
		/// Returns the constant VisionRange, which is 2 for every unit.
		/// </summary>
		internal int visionRange { get { return VisionRange; } }
		internal int hp { get { return Hp; } }
		internal int armour { get { return Armour; } }
		/// <summary>
		/// True for any Armour of 1 or more; with the 0 to 3 slider, only 0 counts as unarmoured.
		/// </summary>
		internal bool armoured { get { return Armour > 0; } }
		internal int armourPen { get { return ArmourPen; } }
		internal int minSuppressDamage { get { return MinSuppressDamage; } }
		internal int maxSuppressDamage { get { return MaxSuppressDamage; } }
		/// <summary>
		/// The integer Random.Range excludes its upper bound, so the +1 makes MaxSuppressDamage
		/// reachable: min 2 and max 4 yields 2, 3 or 4. Each read rolls again, so callers should
		/// store the result if they need it twice.
		/// </summary>
		internal int randomSuppressDamage { get { return UnityEngine.Random.Range(MinSuppressDamage, MaxSuppressDamage + 1); } }
		internal bool canDigIn { get { return CanDigIn; } }
		internal bool deploys { get { return Deploys; } }
		internal bool flanker { get { return Flanker; } }
		internal bool fury { get { return Fury; } }
		internal int fuelCapacity { get { return FuelCapacity; } }
		internal bool consumeFuel { get { return ConsumeFuel; } }
		internal bool resupplies { get { return Resupplies; } }
		internal int pointCost { get { return PointCost; } }
		internal int buyLimit { get { return BuyLimit; } }
		/// <summary>
		/// An empty ShootEvent stays empty instead of becoming the bare path prefix; otherwise the
		/// prefix is prepended, e.g. Infantry_Shoot becomes event:/SFX/Unit/Shoot/Infantry_Shoot.
		/// </summary>
		internal string shootEvent { get { return ShootEvent == string.Empty ? string.Empty : attackEventPath + ShootEvent; } }
		/// <summary>
		/// Same rule as shootEvent: Footsoldier_Movement becomes
		/// event:/SFX/Unit/Movement/Footsoldier_Movement.
		/// </summary>
		internal string moveEvent { get { return MoveEvent == string.Empty ? string.Empty : moveEventPath + MoveEvent; } }
		internal int traversableTerrainMask { get { return TraversableTerrainMask; } }
		internal int easyTerrainMask { get { return EasyTerrainMask; } }
	}
}
