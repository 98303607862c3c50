/*
 * Empty component with no members, so attaching it adds no behaviour.
 */
using UnityEngine;

namespace SolriVia
{
	public class DamageEffect : MonoBehaviour
	{
	}
}
