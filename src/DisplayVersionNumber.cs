/*
 * Shows the assigned text asset as the version label and keeps its contents in a static field for
 * other code; without an asset, a fallback label is shown.
 */
using UnityEngine;

namespace Strategy
{
    public class DisplayVersionNumber : UGUIBehaviour
    {
        [SerializeField] private TextAsset versionFile;
        /// <summary>
        /// Stays null until an Awake finds an assigned asset.
        /// </summary>
        internal static string versionNumber;

        private void Awake()
        {
            if (!versionFile)
            {
                text.text = "Unknown Version Number";
                return;
            }
            
            versionNumber = versionFile.text;
            text.text = $"Version {versionNumber}";
        }
    }
}
