/*
 * Dropdown that stores its choice under the ShadowQuality key and maps the chosen index to shadow
 * settings: 0 gives soft and hard shadows at high resolution, and 1 gives hard shadows only at low
 * resolution.
 */
using UnityEngine;

namespace Strategy.UI.Options
{
    public class ShadowQualityPrefDropdown : PrefDropdown
    {
        protected override string key
        {
            get
            {
                return "ShadowQuality";
            }
        }

        protected override void Set(int i)
        {
            switch (i)
            {
                case 0:
                    QualitySettings.shadows = ShadowQuality.All;
                    QualitySettings.shadowResolution = ShadowResolution.High;
                    break;
                case 1:
                    QualitySettings.shadows = ShadowQuality.HardOnly;
                    QualitySettings.shadowResolution = ShadowResolution.Low;
                    break;
                // Any other index, including negative ones, turns shadows off and leaves shadow
                // resolution unchanged.
                default:
                    QualitySettings.shadows = ShadowQuality.Disable;
                    break;
            }
        }
    }
}
