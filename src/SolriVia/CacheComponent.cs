using UnityEngine;
namespace SolriVia {
/// <summary>
/// Looks up a component of type T on its owner's object until one is found, then keeps it.
/// </summary>
public class CacheComponent<T> where T : Component {
	private T cached;
	internal T Get(Component owner) {
		return cached ? cached : cached = owner.GetComponent<T>();
	}
}
}
