/*
 * Edits the player's display name and exposes it to other code. Reading prefers the PlayFab name
 * when PlayFab is connected and has one, falling back to the saved PlayerName preference, whose
 * default is the Steam persona name or else the OS user name. Writing saves locally and also
 * pushes to PlayFab when connected. On disable, a local name that differs is pushed again, and
 * submitting the field saves the name and bounces a tick mark.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Strategy.UI.Options {
    public class PlayerName : UGUIBehaviour {

        private InputField input;
        [SerializeField] private Image tick;

        private static string GetDefaultName() {
            if (SteamManager.Initialized) {
                return Steamworks.SteamFriends.GetPersonaName();
            }
            return System.Environment.UserName;
        }

        internal static string playerName {
            get {
                if (SolriVia.PlayFabManager.connected && SolriVia.PlayFabManager.playerName != null) {
                    return SolriVia.PlayFabManager.playerName;
                }
                else {
                    return PlayerPrefs.GetString("PlayerName", GetDefaultName());
                }
            }
            private set {
                if (SolriVia.PlayFabManager.connected) {
                    SolriVia.PlayFabManager.SetDisplayName(value);
                }

                PlayerPrefs.SetString("PlayerName", value);
            }
        }

        internal static string sanitizedName {
            get {
                // URL-escaped form of playerName.
                return WWW.EscapeURL(playerName);
            }
        }

        void OnEnable() {
            // Holding Delete while the field opens forgets the saved name, so the default shows.
            if (Input.GetKey(KeyCode.Delete)) {
                PlayerPrefs.DeleteKey("PlayerName");
            }

            tick.enabled = false;

            input = GetComponent<InputField>();

            input.text = playerName;

            input.onEndEdit.AddListener(OnSubmit);
        }

        void OnDisable() {
            input.onEndEdit.RemoveListener(OnSubmit);

            if (SolriVia.PlayFabManager.connected && SolriVia.PlayFabManager.playerName != PlayerPrefs.GetString("PlayerName", GetDefaultName())) {
                playerName = PlayerPrefs.GetString("PlayerName", GetDefaultName());
            }
        }

        void OnSubmit(string newText) {
            playerName = newText;
            StartCoroutine(BounceTick());
        }

        IEnumerator BounceTick() {
            tick.enabled = true;

            float t = 0;
            while (t < 1) {
                // The sine of t times roughly pi rises from 0 to about 1 and back, so the tick
                // grows to double size and returns; t gains 5 per second, so the bounce lasts
                // about a fifth of a second.
                tick.rectTransform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 2, Mathf.Sin(t * 3.14f));
                t += Time.deltaTime * 5;
                yield return null;
            }

            // The last loop step stops short of t equal to 1, so the scale is set exactly here.
            tick.rectTransform.localScale = Vector3.one;
        }
    }
}
