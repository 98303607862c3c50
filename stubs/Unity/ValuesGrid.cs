// Stand-in for Unity's Grid and UnityEngine.Tilemaps (plain C#, no engine): the game's hex layout only.
using System;

namespace UnityEngine {
	/// <summary>
	/// Pointy-top hexes on the x-z plane: columns 0.866 apart along x, rows 0.75 apart along z, odd rows shifted
	/// half a hex along +x. A cell's x is its column and y its row. Positions are relative to the grid's transform position.
	/// </summary>
	public class Grid : Component {
		public const float hexWidth = 0.866f, rowHeight = 0.75f;

		/// <summary>The world position of the cell's centre.</summary>
		public Vector3 CellToWorld(Vector3Int cell) => transform.position + LocalCentre(cell.x, cell.y);

		static Vector3 LocalCentre(int col, int row) =>
			new Vector3(col * hexWidth + ((row & 1) != 0 ? hexWidth / 2 : 0), 0, row * rowHeight);

		/// <summary>The cell whose hex holds the point: the one with the nearest centre.</summary>
		public Vector3Int WorldToCell(Vector3 world) {
			Vector3 p = world - transform.position;
			int r0 = (int)MathF.Round(p.z / rowHeight);
			var best = new Vector3Int(0, r0, 0);
			float bestD = float.MaxValue;
			for (int row = r0 - 1; row <= r0 + 1; row++) {
				float shift = (row & 1) != 0 ? hexWidth / 2 : 0;
				int c0 = (int)MathF.Round((p.x - shift) / hexWidth);
				for (int col = c0 - 1; col <= c0 + 1; col++) {
					Vector3 c = LocalCentre(col, row);
					float dx = p.x - c.x, dz = p.z - c.z, d = dx * dx + dz * dz;
					if (d < bestD - 1e-7f) { bestD = d; best = new Vector3Int(col, row, 0); }
				}
			}
			return best;
		}
	}
}

namespace UnityEngine.Tilemaps {
	/// <summary>Imported by the game's scripts; holds nothing.</summary>
	public class Tilemap : Component { }
}
