using System.Collections.Generic;
using UnityEngine;
namespace SolriVia {
/// <summary>
/// Spawns particle effects ("sparklers") by resource name.
/// </summary>
public static class SparklerManager {
	/// <summary>
	/// Effects live this many seconds before they are removed.
	/// </summary>
	private const float lifetime = 5f;
	private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
	/// <summary>
	/// Spawns the effect resource named agent at the transform's position and rotation; an empty
	/// name does nothing, and a name with no resource logs a warning.
	/// </summary>
	internal static void Emit(string agent, Transform at) {
		if (string.IsNullOrEmpty(agent) || !at)
			return;
		GameObject prefab;
		if (!prefabs.TryGetValue(agent, out prefab) || !prefab)
			prefabs[agent] = prefab = Resources.Load(agent) as GameObject;
		if (!prefab) {
			Debug.LogWarning($"SparklerManager - no effect resource named '{agent}'");
			return;
		}
		Object.Destroy(Object.Instantiate(prefab, at.position, at.rotation), lifetime);
	}
}
}
