using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Strategy {
	/// <summary>
	/// A deploy, supply, victory or tutorial zone on one hex. Zones of the same subtype and team
	/// form a group that is outlined together.
	/// </summary>
	public class Zone : ArcaneBehaviour {
		internal static readonly List<Zone> allZones = new List<Zone>();
		/// <summary>
		/// True while the local player holds a deployment token; deploy zones pulse meanwhile.
		/// </summary>
		internal static bool deploying;

		internal ZoneStats stats;
		/// <summary>
		/// The tutorial step of a tutorial zone, else -1.
		/// </summary>
		internal int tutorialIndex = -1;

		/// <summary>
		/// The outline of each zone group, by subtype and team.
		/// </summary>
		private static readonly Dictionary<(ZoneType, Team), List<PerimeterLine>> outlines = new Dictionary<(ZoneType, Team), List<PerimeterLine>>();

		internal static Zone Create(Zone prefab, ZoneStats stats, Team team, Vector3Int cell, Transform parent, int tutorialIndex = -1) {
			Zone z = Instantiate(prefab, HexGrid.grid.CellToWorld(cell), Quaternion.identity, parent);
			z.name = $"Zone {stats.subtype} {team} {cell.x},{cell.y}";
			z.stats = stats;
			z.team = team;
			z.tutorialIndex = tutorialIndex;
			allZones.Add(z);
			if (stats.subtype == ZoneType.deploy && team != Team.none)
				z.myPlayer?.deployZones.Add(z);
			Outline(stats.subtype, team);
			return z;
		}

		/// <summary>
		/// Redraws the outline around every hex of one zone group.
		/// </summary>
		private static void Outline(ZoneType subtype, Team team) {
			var key = (subtype, team);
			if (outlines.TryGetValue(key, out var old)) {
				foreach (PerimeterLine line in old) {
					if (line)
						line.Return();
				}
			}
			Hex[] hexes = allZones
				.Where(z => z && z.stats.subtype == subtype && z.team == team)
				.Select(z => z.hex).Where(h => h).Distinct().ToArray();
			outlines[key] = hexes.Length > 0 ? PerimeterLine.Perimitate(hexes) : new List<PerimeterLine>();
		}

		#region Turn effects

		/// <summary>
		/// At the end of team's turn: a victory zone held by one of its units gives its player a
		/// victory point; a supply zone gives such a unit back one hit point, up to its stats' hp.
		/// </summary>
		internal void EndTurn(Team endingTeam) {
			Hex h = hex;
			Unit u = h ? h.unit : null;
			if (!u || u.team != endingTeam)
				return;
			switch (stats.subtype) {
				case ZoneType.victory:
					if (u.myPlayer != null)
						u.myPlayer.victoryPoints++;
					break;
				case ZoneType.supply:
					if (u.currentHp < u.stats.hp)
						u.currentHp++;
					break;
			}
		}

		#endregion

		#region Looks

		private Material _material;
		private Color baseColor;
		/// <summary>
		/// Alpha multiplier: 1, or lower for good once ReduceAlpha has run.
		/// </summary>
		private float alpha = 1;
		private bool flashing;

		/// <summary>
		/// The material of the renderer in the children (null when there is none); its colour
		/// at first use is the zone's base colour.
		/// </summary>
		private Material material {
			get {
				if (_material)
					return _material;
				Renderer r = GetComponentInChildren<Renderer>();
				if (!r)
					return null;
				_material = r.material;
				baseColor = _material.color;
				return _material;
			}
		}

		private void SetAlpha(float a) {
			if (!material)
				return;
			Color c = baseColor;
			c.a *= a * alpha;
			material.color = c;
		}

		/// <summary>
		/// Pulses the zone while deploying stays true.
		/// </summary>
		internal void FlashDeployZone() {
			if (!flashing && material)
				StartCoroutine(Flash());
		}

		private IEnumerator Flash() {
			flashing = true;
			float t = 0;
			while (deploying) {
				SetAlpha(.6f + .4f * Mathf.Cos(t * 6));
				t += Time.deltaTime;
				yield return null;
			}
			SetAlpha(1);
			flashing = false;
		}

		/// <summary>
		/// Dims the zone for good.
		/// </summary>
		internal void ReduceAlpha() {
			alpha = .3f;
			SetAlpha(1);
		}

		#endregion

		private void OnDestroy() {
			allZones.Remove(this);
		}
	}
}
