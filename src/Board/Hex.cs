using System.Collections.Generic;
using System.Linq;
using Strategy.UI;
using Strategy.UI.Requisition;
using UnityEngine;

namespace Strategy {
	/// <summary>
	/// One tile of the board, entered in HexGrid.table under its cell.
	/// </summary>
	public class Hex : ArcaneBehaviour {
		/// <summary>
		/// The hex under the mouse.
		/// </summary>
		internal static Hex hot;
		internal HexStats stats;
		/// <summary>
		/// Whether the local player sees this hex (set by HexGrid.CalculateTeamVision).
		/// </summary>
		internal bool revealed = true;
		/// <summary>
		/// Whether one of the local player's units sees this hex (set by HexGrid.CalculateTeamVision).
		/// </summary>
		internal bool seen;

		private HexDebug _debug;
		internal HexDebug debug => _debug ? _debug : _debug = GetComponentInChildren<HexDebug>(true);

		/// <summary>
		/// The unit standing here, or null.
		/// </summary>
		internal Unit unit => Unit.allUnits.FirstOrDefault(u => u && u.hex == this);
		internal bool occupied => unit;
		internal bool knownImpassable => stats && stats.impassable;

		/// <summary>
		/// The six neighbours, null where the board ends. Entry i lies across the side from
		/// PerimeterLine's corner i to corner i + 1: upper left, upper right, right, lower right,
		/// lower left, left.
		/// </summary>
		internal Hex[] adjacent {
			get {
				var cell = gridLoc;
				var result = new Hex[6];
				for (int i = 0; i < 6; i++) {
					HexGrid.table.TryGetValue(HexGrid.Neighbour(cell, i), out Hex h);
					result[i] = h ? h : null;
				}
				return result;
			}
		}

		/// <summary>
		/// A copy of prefab at the cell's centre under parent, named after its cell and entered in
		/// HexGrid.table in place of any hex already there.
		/// </summary>
		internal static Hex Create(Hex prefab, HexStats stats, Vector3Int cell, Transform parent) {
			Hex h = Instantiate(prefab, HexGrid.grid.CellToWorld(cell), Quaternion.identity, parent);
			h.name = $"Hex {cell.x},{cell.y}";
			h.stats = stats;
			if (HexGrid.table.TryGetValue(cell, out Hex old) && old && old != h)
				Destroy(old.gameObject);
			HexGrid.table[cell] = h;
			return h;
		}

		#region Debug overlays

		private bool coordsShown, gridShown = true, pathCostShown;
		private static readonly Color seenColour = new Color(0, 1, 0, .3f), unseenColour = new Color(1, 0, 0, .3f);
		private Color visionShown = Color.clear;

		private void Update() {
			// Only changes are applied, so the path costs written into the debug label stay while they are shown.
			if (coordsShown != DebugTogglesUI.showCoords && debug) {
				coordsShown = DebugTogglesUI.showCoords;
				debug.Log(coordsShown ? $"{gridLoc.x},{gridLoc.y}" : string.Empty);
			}
			if (pathCostShown != DebugTogglesUI.showPathCost) {
				pathCostShown = DebugTogglesUI.showPathCost;
				if (!pathCostShown)
					UnsetCost();
			}
			Color vision = !DebugTogglesUI.showVision ? Color.clear : seen ? seenColour : unseenColour;
			if (vision != visionShown && debug) {
				visionShown = vision;
				debug.SetColor(vision);
			}
			if (gridShown != DebugTogglesUI.showGrid) {
				gridShown = DebugTogglesUI.showGrid;
				Transform outline = transform.Find("Outline");
				if (outline)
					outline.gameObject.SetActive(gridShown);
			}
			// Fog turned off (as at a match's end) reveals the hex and the unit on it.
			if (!DebugTogglesUI.showFog && !revealed) {
				revealed = true;
				Unit u = unit;
				if (u)
					u.UpdateVisible();
			}
		}

		/// <summary>
		/// Clears the path cost a search wrote into the debug label (back to the coordinates when
		/// they are shown).
		/// </summary>
		internal void UnsetCost() {
			if (!debug)
				return;
			debug.UnsetCost();
			if (coordsShown)
				debug.Log($"{gridLoc.x},{gridLoc.y}");
		}

		#endregion

		#region Mouse

		private static bool pathShown;

		/// <summary>
		/// Draws a path through the shared mouse-over MovePath; fewer than two hexes clear it.
		/// </summary>
		internal static void ShowPath(List<Hex> path) {
			if (path == null || path.Count < 2) {
				HidePath();
				return;
			}
			mouseOverPath.Set(path);
			pathShown = true;
		}

		internal static void HidePath() {
			if (!pathShown)
				return;
			pathShown = false;
			mouseOverPath.Unset();
		}

		private void OnMouseEnter() {
			hot = this;
			TerrainPanel.SetHover(this);
			if (!Unit.hot)
				UnitPanel.TerrainHover(this);
			Unit u = Unit.localSelection;
			if (u && !Unit.busy)
				ShowPath(u.PlanPath(this));
		}

		private void OnMouseExit() {
			if (hot != this)
				return;
			hot = null;
			HidePath();
		}

		/// <summary>
		/// A left button release over this hex: deploys the held token here when this is one of
		/// the local player's deploy zones, else moves the local player's selected unit here on
		/// its turn.
		/// </summary>
		private void OnMouseOver() {
			if (!Input.GetMouseButtonUp(0) || (eventSystem && eventSystem.IsPointerOverGameObject()))
				return;
			Player local = Player.localPlayer;
			if (local == null)
				return;
			if (DeploymentUI.selected && local.deployZones.Any(z => z && z.gridLoc == gridLoc)) {
				DeploymentUI.TryDeploy();
				return;
			}
			Unit u = Unit.localSelection;
			if (u && local.isMyTurn)
				u.MoveOrder(this, null);
		}

		#endregion
	}
}
