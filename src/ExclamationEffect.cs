/*
 * Springs the object up from zero scale, shrinks it back after one second, then destroys it at two
 * seconds.
 */
using UnityEngine;
using Pixelplacement;
namespace Strategy
{
	public class ExclamationEffect : MonoBehaviour
	{
		void Awake()
		{
			transform.localScale = Vector3.zero;
			Tween.LocalScale(transform, Vector3.one, 0.5f, 0f, Tween.EaseSpring);
			Tween.LocalScale(transform, Vector3.zero, 1f, 1f, Tween.EaseIn);
			Destroy(gameObject, 2f);
		}
	}
}
