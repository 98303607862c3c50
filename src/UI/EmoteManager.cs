/*
 * Emote panel. Buttons call `Emote`, which plays the emote on the local player's commander, sends
 * an RPC to the other clients when online, and closes the panel. `RemoteEmote` plays a received
 * emote on the opposite seat's commander.
 */
namespace Strategy.UI {
	using UnityEngine;
	using UnityEngine.UI;
	using JetBrains.Annotations;

    public class EmoteManager : ArcaneBehaviour {
        [SerializeField] private Button button;

// Use this for initialization
        void Start() {
            // Toggles once at start, so a panel that begins active ends up hidden.
            TogglePanel();
        }
	
        [UsedImplicitly]
        public void TogglePanel() {
            gameObject.SetActive(!gameObject.activeSelf);
        }

        [UsedImplicitly]
        public void Emote(int id) {
            // While the local commander is busy, nothing plays, nothing is sent and the panel
            // stays open.
            if (CommanderManager.commanders[Player.localPlayer.index].playing) return;

            CommanderManager.commanders[Player.localPlayer.index].Play(id);
            if (online) {
                // The id is sent as a byte and widened back to int when the remote side plays it.
                photonView.RPC("RemoteEmote", PhotonTargets.Others, (byte) id);
            }
            TogglePanel();
        }

        [UsedImplicitly, PunRPC]
        private void RemoteEmote(byte id) {
            // A local index of 1 maps to commander 0, and any other index maps to commander 1.
            CommanderManager.commanders[Player.localPlayer.index == 1 ? 0 : 1].Play(id);
        }
    }
}
