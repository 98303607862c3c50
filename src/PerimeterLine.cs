/*
 * Draws outlines around a set of hexes with pooled LineRenderers. Perimitate first finds the hexes
 * that touch the board edge or a neighbour outside the set. It then repeatedly walks the boundary
 * from an unvisited edge hex, collecting one closed loop of corner points per walk and dropping
 * the hexes that walk visited. A zone with holes or detached parts therefore yields several lines.
 * Each line comes from PerimeterPool and goes back through Return.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static UnityEngine.Debug;
namespace Strategy {
public class PerimeterLine : MonoBehaviour {
	private static readonly bool debugThis = false;
	/// <summary>
	/// Lifts every point slightly above the hex plane.
	/// </summary>
	private static readonly Vector3 up = Vector3.up * .01f;
	/// <summary>
	/// Six corners of a hex of radius 0.5, listed clockwise as seen from above; the walk uses the
	/// same index for a corner and for the matching entry of adjacent.
	/// </summary>
	private static readonly Vector3[] offsets = {
		new Vector3(-.433f, 0, .25f),
		new Vector3(0, 0, .5f),
		new Vector3(.433f, 0, .25f),
		new Vector3(.433f, 0, -.25f),
		new Vector3(0, 0, -.5f),
		new Vector3(-.433f, 0, -.25f),
	};
	private LineRenderer line;
	private void Awake() {
		line = GetComponent<LineRenderer>();
	}
	private void InternalSet(Vector3[] points) {
		line.positionCount = points.Length;
		line.SetPositions(points);
	}
	private void Unset() {
		if (!line)
			return;
		line.positionCount = 0;
	}
	internal void Return() {
		Unset();
		PerimeterPool.Return(this);
	}
	internal static List<PerimeterLine> Perimitate(Hex[] hexes) {
		if (hexes == null)
			return null;
		Hex[] edgeHexes = EdgeDetectHexGroup(hexes);
		List<Hex> todoEdgeHexes = new List<Hex>();
		todoEdgeHexes.AddRange(edgeHexes);
		var returnlist = new List<PerimeterLine>();
		int iterations = 0;
		while(todoEdgeHexes.Count > 0) {
			List<Hex> outPath;
			Vector3[] edgePoints = WalkEdgeVertexes(hexes, edgeHexes, todoEdgeHexes[0], out outPath);
			// Hexes the last walk passed are dropped, so the next walk starts on another boundary,
			// such as a hole's.
			todoEdgeHexes = todoEdgeHexes.Except(outPath).ToList();
			PerimeterLine wrapper = PerimeterPool.Request();
			wrapper.InternalSet(edgePoints);
			returnlist.Add(wrapper);
			iterations++;
			// Caps the result at 21 lines.
			if (iterations > 20) {
				LogError("PerimeterLine.Perimitate() - Too many iterations");
				break;
			}
		}
		return returnlist;
	}
	/// <summary>
	/// A hex counts as an edge if any neighbour is null (board boundary) or outside the zone; the
	/// break adds each hex at most once.
	/// </summary>
	private static Hex[] EdgeDetectHexGroup(Hex[] zoneHexes) {
		List<Hex> combinedEdges = new List<Hex>();

		foreach (Hex hex in zoneHexes) {
			foreach (Hex a in hex.adjacent) {
				if (a == null || !zoneHexes.Contains(a)) {
					if (debugThis && DebugTogglesUI.showPathCost)
						hex.debug.SetColor(new Color(1, .5f, .5f));
					combinedEdges.Add(hex);
					break;
				}
			}
		}
		if (combinedEdges.Count <= 0) {
			Debug.LogError("EdgeDetectHexGroup - Error: No edge hexes");
			return null;
		}

		return combinedEdges.ToArray();
	}

	/// <summary>
	/// Traces one boundary loop. It starts at the first side of current that faces the board edge
	/// or a non-zone hex, then steps through corner indices, adding a point for each such side.
	/// When a side leads to another edge hex, the walk moves there and steps the index back two.
	/// Interior neighbours that are not edge hexes add nothing. The walk ends when a point repeats.
	/// </summary>
	private static Vector3[] WalkEdgeVertexes(Hex[] zoneHexes, Hex[] edgeHexes, Hex current, out List<Hex> visitedHexes) {
		visitedHexes = new List<Hex> { current };
		int edgeIndex;
		for (edgeIndex = 0; edgeIndex < current.adjacent.Length; edgeIndex++) {
			if (current.adjacent[edgeIndex] == null) // Break if we reach board boundary
				break;
			if (!zoneHexes.Contains(current.adjacent[edgeIndex]))
				break;
		}
		if (debugThis) Log("Zone edge walking - START");
		if (debugThis) Log($"Zone edge walking - Starting at hex {current.name} and edge {edgeIndex}", current);
		bool finished = false;
		int iterations = 0;
		List<Vector3> path = new List<Vector3>();
		// The shared 300-iteration count bounds both loops, so a walk that never meets a repeated
		// point still ends.
		while (!finished && iterations < 300) {
			while (true) {
				iterations++; if (iterations >= 300) break;
				if (debugThis) Log($"Zone edge walking - edgeIndex prewrapping {edgeIndex}");
				edgeIndex %= 6;
				if (debugThis) Log($"Zone edge walking - edgeIndex postwrapping {edgeIndex}");
				// Points
				Vector3 p = current.pos + offsets[edgeIndex] + up;
				// A repeated corner means the loop has closed; it is added once more so the line
				// ends where it started.
				if (path.Contains(p)) {
					if (debugThis) Log("Zone edge walking - returned to starting edge, finishing");
					path.Add(p);
					finished = true;
					break;
				}
				// Hexes
				Hex n = current.adjacent[edgeIndex];
				if (!n) {
					if (debugThis) Log("Zone edge walking - found map border, adding a point");
					path.Add(p);
				}
				else if (!zoneHexes.Contains(n)) {
					if (debugThis) Log($"Zone edge walking - Encountered exterior neighbour {n.name}, adding edge", n);
					path.Add(p);
				}
				else if (edgeHexes.Contains(n)) {
					if (debugThis) Log($"Zone edge walking - Encountered fellow edge neighbour {n.name}, walking to it", n);
					current = n;
					if (debugThis) Log($"Zone edge walking - Active hex is now {current.name}", n);
					if (debugThis) Log($"Zone edge walking - edgeIndex prewalk {edgeIndex}", n);
					// Stepping back two resumes on the new hex at the side it shares with the old
					// one; for example index 1 becomes -1, then wraps to 5.
					edgeIndex -= 2;
					if (edgeIndex < 0) edgeIndex += 6;
					if (debugThis) Log($"Zone edge walking - edgeIndex postwalk {edgeIndex}", n);
					visitedHexes.Add(n);
					break;
				}
				edgeIndex++;
			}
		}
		if (iterations >= 300) {
			LogError("Zone edge walking error - too many iterations");
		}
		
		if (debugThis) Log("Zone edge walking - END");
		path.RemoveAt(0);
		return path.ToArray();
	}
}
}
