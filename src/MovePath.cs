using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace Strategy {
/// <summary>
/// A line drawn through the centres of a path's hexes; pooled by MovePathPool.
/// </summary>
public class MovePath : MonoBehaviour {
	/// <summary>
	/// Lifts the line slightly above the tiles, as PerimeterLine does.
	/// </summary>
	private static readonly Vector3 up = Vector3.up * .02f;
	private LineRenderer line;
	private void Awake() {
		line = GetComponent<LineRenderer>();
	}
	/// <summary>
	/// Draws through the hexes in order; null or no hexes clears the line.
	/// </summary>
	internal void Set(IEnumerable<Hex> path) {
		if (path == null) {
			Unset();
			return;
		}
		Vector3[] points = path.Select(h => h.pos + up).ToArray();
		line.positionCount = points.Length;
		line.SetPositions(points);
	}
	internal void Unset() {
		if (line)
			line.positionCount = 0;
	}
}
}
