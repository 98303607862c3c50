using UnityEngine;
namespace Strategy {
/// <summary>
/// A line arcing from an attacker to its target; pooled by AttackArcPool.
/// </summary>
public class AttackArc : MonoBehaviour {
	private const int segments = 16;
	/// <summary>
	/// Peak height of the arc per world unit of distance.
	/// </summary>
	[SerializeField] private float height = .25f;
	private LineRenderer line;
	private void Awake() {
		line = GetComponent<LineRenderer>();
	}
	internal void Set(Vector3 from, Vector3 to) {
		var points = new Vector3[segments + 1];
		float peak = Vector3.Distance(from, to) * height;
		for (int i = 0; i <= segments; i++) {
			float t = (float)i / segments;
			// A parabola: 0 at both ends, peak in the middle.
			points[i] = Vector3.Lerp(from, to, t) + Vector3.up * (4 * peak * t * (1 - t));
		}
		line.positionCount = points.Length;
		line.SetPositions(points);
	}
	internal void Unset() {
		if (line)
			line.positionCount = 0;
	}
}
}
