/*
 * Maps the Fullscreen dropdown index to Screen.fullScreen. Entries 1 and 2 turn fullscreen on,
 * while 0 and any other index give a window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Strategy.UI.Options {
    public class FullscreenPrefDropdown : PrefDropdown {
        protected override string key {
            get {
                return "Fullscreen";
            }
        }

        /// <summary>
        /// PrefDropdown saves the chosen index and then calls this.
        /// </summary>
        protected override void Set(int i) {
            switch (i) {
                default:
                case 0:
                    Screen.fullScreen = false;
                    break;
                case 1:
                    Screen.fullScreen = true;
                    break;
                case 2:
                    Screen.fullScreen = true;
                    break;
            }
        }
    }
}
