/*
 * Gathers every `Commander` under this object into a static array, which `EmoteManager` indexes by
 * player index.
 */
namespace Strategy.UI {
	using UnityEngine;

	public class CommanderManager : MonoBehaviour {
        internal static Commander[] commanders;

        void Awake() {
	        commanders = GetComponentsInChildren<Commander>();
        }

    }
}
