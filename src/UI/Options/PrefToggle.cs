/*
 * Base for on/off options saved in PlayerPrefs as 1 or 0 under a subclass key. On enable the
 * toggle is set from the saved value, and each change is written back; holding Delete on enable
 * resets the option to its default.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Strategy.UI.Options {
    public abstract class PrefToggle : UGUIBehaviour {

        protected abstract string key { get; }

        protected virtual bool defaultValue { get { return false; } }

        bool pref {
            get {
                return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
            }
            set {
                PlayerPrefs.SetInt(key, value ? 1 : 0);
            }
        }

        void OnEnable() {
            if (Input.GetKey(KeyCode.Delete)) {
                PlayerPrefs.DeleteKey(key);
            }

            toggle.isOn = pref;

            toggle.onValueChanged.AddListener(OnClick);
        }

        void OnDisable() {
            toggle.onValueChanged.RemoveListener(OnClick);
        }

        void OnClick(bool val) {
            pref = val;
        }
    }

}
