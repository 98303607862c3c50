/*
 * Base for dropdown options stored as an int in PlayerPrefs under a subclass key. On enable the
 * saved index is shown and, optionally, applied through Set. Each change saves the index and
 * applies it, and holding Delete on enable clears the stored value first, bringing back the
 * default.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Strategy.UI.Options {
    public abstract class PrefDropdown : UGUIBehaviour {

        [SerializeField, Tooltip("Should value be recovered and executed on component enable?")]
        protected bool setOnAwake = true;

        protected abstract string key { get; }

        protected virtual int defaultValue { get { return 0; } }

        int pref {
            get {
                return PlayerPrefs.GetInt(key, defaultValue);
            }
            set {
                PlayerPrefs.SetInt(key, value);
            }
        }

        protected abstract void Set(int i);

        void OnEnable() {
            if (Input.GetKey(KeyCode.Delete)) {
                PlayerPrefs.DeleteKey(key);
            }

            // With setOnAwake off, the saved choice is only shown, not applied.
            if (setOnAwake) {
                Set(pref);
            }

            dropdown.value = pref;

            dropdown.onValueChanged.AddListener(OnValueChanged);
        }

        void OnDisable() {
            dropdown.onValueChanged.RemoveListener(OnValueChanged);
        }

        void OnValueChanged(int val) {
            pref = dropdown.value;
            Set(dropdown.value);
        }
    }

}
