using System.Collections.Generic;
using UnityEngine;

namespace Strategy {
	/// <summary>
	/// The board: the scene's Grid, every Hex by cell, hex distances, attack reach and vision.
	/// Cells are (column, row); rows run along +z and odd rows sit half a hex further along +x.
	/// </summary>
	public static class HexGrid {
		private static Grid _grid;
		/// <summary>
		/// The scene's Grid, found on first use; a new one at the origin when the scene has none.
		/// </summary>
		internal static Grid grid => _grid ? _grid : _grid = Object.FindObjectOfType<Grid>() ?? new GameObject("Grid").AddComponent<Grid>();

		internal static readonly Dictionary<Vector3Int, Hex> table = new Dictionary<Vector3Int, Hex>();

		/// <summary>
		/// Cell steps to the six neighbours of an even row and of an odd row, in Hex.adjacent's
		/// order: upper left, upper right, right, lower right, lower left, left.
		/// </summary>
		private static readonly Vector3Int[] evenSteps = {
			new Vector3Int(-1, 1, 0), new Vector3Int(0, 1, 0), new Vector3Int(1, 0, 0),
			new Vector3Int(0, -1, 0), new Vector3Int(-1, -1, 0), new Vector3Int(-1, 0, 0),
		};
		private static readonly Vector3Int[] oddSteps = {
			new Vector3Int(0, 1, 0), new Vector3Int(1, 1, 0), new Vector3Int(1, 0, 0),
			new Vector3Int(1, -1, 0), new Vector3Int(0, -1, 0), new Vector3Int(-1, 0, 0),
		};

		/// <summary>
		/// The cell across side i (0 to 5, see evenSteps) of cell c.
		/// </summary>
		internal static Vector3Int Neighbour(Vector3Int c, int i) => c + ((c.y & 1) != 0 ? oddSteps : evenSteps)[i];

		/// <summary>
		/// Number of hex steps between two cells.
		/// </summary>
		internal static int Distance(Vector3Int a, Vector3Int b) {
			// Axial coordinates: q = column less half the row (rounded towards the even row).
			int dq = (a.x - (a.y - (a.y & 1)) / 2) - (b.x - (b.y - (b.y & 1)) / 2);
			int dr = a.y - b.y;
			return (Mathf.Abs(dq) + Mathf.Abs(dr) + Mathf.Abs(dq + dr)) / 2;
		}

		/// <summary>
		/// Whether attacker reaches target: within max(1, attackRange) and no closer than
		/// minAttackRange, or, for a counter, within max(1, counterRange). A range of 0 is melee.
		/// </summary>
		internal static bool Rangefind(Unit attacker, Unit target, bool counter = false) {
			if (!attacker || !target || attacker == target)
				return false;
			int d = Distance(attacker.gridLoc, target.gridLoc);
			if (counter)
				return d <= Mathf.Max(1, attacker.stats.counterRange);
			return d <= Mathf.Max(1, attacker.stats.attackRange) && d >= attacker.stats.minAttackRange;
		}

		/// <summary>
		/// The other team's units that u reaches.
		/// </summary>
		internal static List<Unit> FindAllPossibleTargets(Unit u) {
			var targets = new List<Unit>();
			foreach (Unit other in Unit.allUnits) {
				if (other && other.team != u.team && Rangefind(u, other))
					targets.Add(other);
			}
			return targets;
		}

		/// <summary>
		/// Fills each player's visibleTerrain with the hexes within vision range (plus the
		/// elevation underfoot) of its units, reveals the local player's hexes (all of them while
		/// fog is off) and hides the other team's units standing in the dark.
		/// </summary>
		internal static void CalculateTeamVision() {
			Player local = Player.localPlayer;
			HashSet<Hex> localSeen = null;
			foreach (Player p in Player.players) {
				var seen = new HashSet<Hex>();
				foreach (Unit u in p.units) {
					Hex under = u ? u.hex : null;
					if (!under)
						continue;
					int range = Mathf.Max(0, u.stats.visionRange + under.stats.elevation);
					foreach (Hex h in table.Values) {
						if (h && Distance(under.gridLoc, h.gridLoc) <= range)
							seen.Add(h);
					}
				}
				p.visibleTerrain = new Hex[seen.Count];
				seen.CopyTo(p.visibleTerrain);
				if (p == local)
					localSeen = seen;
			}

			foreach (Hex h in table.Values) {
				if (!h)
					continue;
				h.seen = localSeen != null && localSeen.Contains(h);
				h.revealed = !DebugTogglesUI.showFog || local == null || h.seen;
			}
			foreach (Unit u in Unit.allUnits) {
				if (u)
					u.UpdateVisible();
			}
		}
	}
}
