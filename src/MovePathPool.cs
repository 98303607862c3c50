/*
 * Pools MovePath objects: Request reuses a queued free path or instantiates the lazily loaded
 * MovePath resource under the singleton, and Return clears a path before queuing it.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Strategy {
public class MovePathPool : SolriVia.Singleton<MovePathPool> {
	private static MovePath _prefab;
	private readonly Queue<MovePath> freePaths = new Queue<MovePath>();
	private static MovePath prefab {
		get { return _prefab ?? (_prefab = ((GameObject)Resources.Load("MovePath")).GetComponent<MovePath>()); }
	}
	internal static MovePath Request() {
		return instance.freePaths.Count > 0
			? instance.freePaths.Dequeue()
			: Instantiate(prefab, instance.transform)
			;
	}
	internal static void Return(MovePath path) {
		path.Unset();
		// The Contains check keeps a path returned twice from being handed out twice.
		if (!instance.freePaths.Contains(path))
			instance.freePaths.Enqueue(path);
	}
}
}
