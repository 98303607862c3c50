/*
 * Builds the language dropdown from the serialized list, leaving out disabled entries, and applies
 * a choice by setting I2 Localization's current language code. PrefDropdown stores the chosen
 * index under Language, with default 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

namespace Strategy.UI.Options {
    [System.Serializable]
    class Language {
        public string name;
        public string code;
        public bool enabled = true;
    }

    public class LanguagePrefDropdown : PrefDropdown {

        [SerializeField] private Language[] languages;

        protected override string key {
            get {
                return "Language";
            }
        }

        protected override int defaultValue {
            get {
                return 0;
            }
        }

        void Start() {

            dropdown.options.Clear();

            var dropdataList = new List<Dropdown.OptionData>();

            foreach (Language language in languages) {
                if (language.enabled)
                    dropdataList.Add(new Dropdown.OptionData(language.name));
            }

            dropdown.AddOptions(dropdataList);
        }

        /// <summary>
        /// Matched by display name rather than index, because skipped disabled languages shift
        /// dropdown indexes away from array indexes; with duplicate names, the last match wins.
        /// </summary>
        protected override void Set(int i) {
            foreach (Language language in languages) {
                if (language.name == dropdown.options[i].text) {
                    LocalizationManager.CurrentLanguageCode = language.code;
                }
            }
        }
    }
}
