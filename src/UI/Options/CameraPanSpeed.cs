/*
 * Pan speed multiplier saved under PanSpeed with a default of 1. PrefSlider edits it, and the
 * static value reads the same key and default, so camera code needs no instance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Strategy.UI.Options {
    public class CameraPanSpeed : PrefSlider {

        const string KEY = "PanSpeed";
        const float DEF_VAL = 1f;

        protected override string key {
            get {
                return KEY;
            }
        }

        protected override float defaultValue {
            get {
                return DEF_VAL;
            }
        }

        internal static float value {
            get {
                return PlayerPrefs.GetFloat(KEY, DEF_VAL);
            }
        }
    }

}
