/*
 * Base for multiplier options stored as a float in PlayerPrefs. The slider holds ten times the
 * value: a saved 1.5 shows at 15, and moving the slider to 12 saves 1.2 and labels it 1.2x.
 * Holding Delete on enable resets the option to its default.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Strategy.UI.Options {
    public abstract class PrefSlider : UGUIBehaviour {

        [SerializeField]
        Text valueText;

        protected abstract string key { get; }

        protected virtual float defaultValue { get { return 0; } }

        float pref {
            get {
                return PlayerPrefs.GetFloat(key, defaultValue);
            }
            set {
                PlayerPrefs.SetFloat(key, value);
            }
        }

        void OnEnable() {
            if (Input.GetKey(KeyCode.Delete)) {
                PlayerPrefs.DeleteKey(key);
            }

            slider.value = pref * 10f;

            slider.onValueChanged.AddListener(OnValueChanged);

            valueText.text = string.Format("{0:0.0}x", pref);
        }

        void OnDisable() {
            slider.onValueChanged.RemoveListener(OnValueChanged);
        }

        void OnValueChanged(float val) {
            pref = val / 10f;

            valueText.text = string.Format("{0:0.0}x", pref);
        }
    }

}
