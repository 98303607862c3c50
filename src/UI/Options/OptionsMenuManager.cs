/*
 * Owns the single options menu. A prefab from Resources is created at startup, kept across scenes
 * and hidden at once, then shown or hidden through static Open and Close. Escape closes it while
 * it is active.
 */
using UnityEngine;

namespace Strategy.UI.Options {
    public class OptionsMenuManager : MonoBehaviour {

        static OptionsMenuManager instance;

        [RuntimeInitializeOnLoadMethod]
        static void CreateMenu() {
            Instantiate(Resources.Load<GameObject>("Canvas-OptionsMenu"));
        }

        void Awake() {
            if (instance) {
                // A second menu logs an error and pauses the editor instead of registering.
                Debug.LogError("There are two Options Menus!", this);
                Debug.Break();
                return;
            }

            instance = this;

            DontDestroyOnLoad(transform);

            Close();
        }

        void Update() {
            if (Input.GetKeyDown(KeyCode.Escape)) {
                Close();
            }
        }

        public static void Open() {
            // Without a registered menu, both Open and Close do nothing.
            if (ReferenceEquals(instance, null)) {
                return;
            }

            instance.gameObject.SetActive(true);
        }

        public static void Close() {
            if (ReferenceEquals(instance, null)) {
                return;
            }

            instance.gameObject.SetActive(false);
        }
    }
}
