/*
 * Pools PerimeterLine objects in a static queue: Request reuses a queued line or instantiates the
 * lazily loaded PerimeterLine resource under the singleton, and Return queues a non-null line
 * once.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Strategy {
public class PerimeterPool : SolriVia.Singleton<PerimeterPool> {
	private static PerimeterLine _prefab;
	static readonly Queue<PerimeterLine> freePaths = new Queue<PerimeterLine>();
	private static PerimeterLine prefab {
		get { return _prefab ?? (_prefab = ((GameObject)Resources.Load("PerimeterLine")).GetComponent<PerimeterLine>()); }
	}
	internal static PerimeterLine Request() {
		return freePaths.Count > 0
			? freePaths.Dequeue()
			: Instantiate(prefab, instance.transform)
			;
	}
	internal static void Return(PerimeterLine path) {
		if(!freePaths.Contains(path) && path != null)
			freePaths.Enqueue(path);
	}
	/// <summary>
	/// Because the queue is static, it outlives this object; clearing it here drops references to
	/// lines parented under the pool.
	/// </summary>
	protected void OnDisable() {
		freePaths.Clear();
	}
}
}
