/*
 * Animation speed multiplier saved under AnimSpeed, defaulting to 1. PrefSlider edits it; the
 * static value gives other code the same reading without a slider instance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Strategy.UI.Options {
    public class GlobalAnimSpeed : PrefSlider {

        const string KEY = "AnimSpeed";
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
