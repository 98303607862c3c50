using UnityEngine;
namespace SolriVia {
/// <summary>
/// One component of type T per scene, reached through the static instance: the one in the scene,
/// or a new object holding a T when there is none.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	private static T _instance;
	internal static T instance {
		get {
			if (_instance)
				return _instance;
			_instance = FindObjectOfType<T>();
			if (!_instance)
				_instance = new GameObject(typeof(T).Name).AddComponent<T>();
			return _instance;
		}
	}
}
}
