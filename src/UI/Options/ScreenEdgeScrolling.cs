/*
 * Edge-panning option saved under EdgePanning and on by default. PrefToggle handles the toggle,
 * and the static value lets other code read the saved choice directly.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Strategy.UI.Options {
    public class ScreenEdgeScrolling : PrefToggle {

        const string KEY = "EdgePanning";
        const bool DEF_VAL = true;

        protected override string key {
            get {
                return KEY;
            }
        }

        protected override bool defaultValue {
            get {
                return DEF_VAL;
            }
        }

        internal static bool value {
            get {
                return PlayerPrefs.GetInt(KEY, DEF_VAL ? 1 : 0) == 1;
            }
        }

    }
}
