/*
 * Stores the dropdown choice under VSync and writes the index straight to vSyncCount.
 */
using UnityEngine;

namespace Strategy.UI.Options
{
    public class VSyncPrefDropdown : PrefDropdown
    {
        protected override string key
        {
            get
            {
                return "VSync";
            }
        }

        /// <summary>
        /// Overrides the base default with 1, which as a vSyncCount waits for every display
        /// refresh.
        /// </summary>
        protected override int defaultValue
        {
            get
            {
                return 1;
            }
        }

        protected override void Set(int i)
        {
            QualitySettings.vSyncCount = i;
        }
    }
}
