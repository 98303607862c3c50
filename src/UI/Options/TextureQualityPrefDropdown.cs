/*
 * Stores the dropdown choice under TextureQuality and uses the index as the master texture limit.
 */
using UnityEngine;

namespace Strategy.UI.Options
{
    public class TextureQualityPrefDropdown : PrefDropdown
    {
        protected override string key
        {
            get
            {
                return "TextureQuality";
            }
        }

        protected override void Set(int i)
        {
            // 0 means full texture resolution, and each step up halves it.
            QualitySettings.masterTextureLimit = i;
        }
    }
}
