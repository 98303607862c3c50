/*
 * Empty component with no members, so attaching it adds no behaviour.
 */
using UnityEngine;
using FMODUnity;
using FMOD.Studio;

namespace Strategy.UI.Options
{
	public class SoundOptionsManager : MonoBehaviour
	{

	}
}
