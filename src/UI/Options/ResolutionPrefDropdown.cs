/*
 * Offers the screen sizes the display reports as a dropdown of width-by-height entries and applies
 * a choice with Screen.SetResolution, keeping the current fullscreen mode. Options are built in
 * Awake, before PrefDropdown's OnEnable reads the default index from them. The chosen entry is
 * stored by index under Resolution.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Strategy.UI.Options {

    public class ResolutionPrefDropdown : PrefDropdown {
        protected override string key {
            get {
                return "Resolution";
            }
        }

        protected override int defaultValue {
            get {
                // The entry of the current size at any refresh rate: the list merges the rates of a
                // size, so Screen.resolutions indexes don't fit it.
                return dropdown.options.FindIndex(o => o.text == string.Format("{0}x{1}", Screen.currentResolution.width, Screen.currentResolution.height));
            }
        }

        void Awake() {
            List<Dropdown.OptionData> resolutions = new List<Dropdown.OptionData>();

            for (int i = 0; i < Screen.resolutions.Length; i++) {
                // Consecutive entries with the same size but other refresh rates are skipped, so
                // 1920x1080 at 60 and at 144 in a row give one option.
                if (i > 0 && Screen.resolutions[i].width == Screen.resolutions[i - 1].width && Screen.resolutions[i].height == Screen.resolutions[i - 1].height) {
                    continue;
                }

                var option = new Dropdown.OptionData(string.Format("{0}x{1}", Screen.resolutions[i].width, Screen.resolutions[i].height));
                resolutions.Add(option);
            }

            dropdown.ClearOptions();
            dropdown.AddOptions(resolutions);
        }

        /// <summary>
        /// Splits text like 1920x1080 back into width 1920 and height 1080; the refresh rate is
        /// left unset.
        /// </summary>
        Resolution DeserializeRes(string res) {
            var parts = res.Split('x');
            return new Resolution {
                width = int.Parse(parts[0]),
                height = int.Parse(parts[1])
            };
        }

        protected override void Set(int i) {
            var res = DeserializeRes(dropdown.options[i].text);
            Screen.SetResolution(res.width, res.height, Screen.fullScreen);
        }
    }
}
