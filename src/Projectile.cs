using System.Collections;
using UnityEngine;
namespace Strategy {
/// <summary>
/// A shot that flies in a straight line from the shooter to the target, then destroys itself.
/// </summary>
public class Projectile : SuperBehaviour {
	[SerializeField] private float speed = 10f; // world units per second
	internal void Init(Vector3 from, Vector3 to) {
		pos = from;
		transform.LookAt(to);
		StartCoroutine(Fly(to));
	}
	private IEnumerator Fly(Vector3 to) {
		while (pos != to) {
			pos = Vector3.MoveTowards(pos, to, speed * Time.deltaTime);
			yield return null;
		}
		Destroy(gameObject);
	}
}
}
