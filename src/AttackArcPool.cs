using System.Collections.Generic;
using UnityEngine;
namespace Strategy {
/// <summary>
/// Pool of reusable attack arcs; Request reuses a queued one before instantiating a new child from
/// the "AttackArc" resource.
/// </summary>
public class AttackArcPool : SolriVia.Singleton<AttackArcPool> {
	private static AttackArc _prefab;
	private readonly Queue<AttackArc> freeArcs = new Queue<AttackArc>();
	private static AttackArc prefab {
		get { return _prefab ? _prefab : (_prefab = ((GameObject)Resources.Load("AttackArc")).GetComponent<AttackArc>()); }
	}
	internal static AttackArc Request() {
		return instance.freeArcs.Count > 0
			? instance.freeArcs.Dequeue()
			: Instantiate(prefab, instance.transform)
			;
	}
	internal static void Return(AttackArc arc) {
		arc.Unset();
		if (!instance.freeArcs.Contains(arc))
			instance.freeArcs.Enqueue(arc);
	}
}
}
