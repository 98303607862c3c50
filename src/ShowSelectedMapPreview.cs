/*
 * On Start, shows the selected map's preview texture in the inherited raw image, or makes the
 * image fully transparent when no map is selected.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Strategy
{
    public class ShowSelectedMapPreview : UGUIBehaviour
    {
        void Start()
        {
            if (MapManager.selectedMap != null)
            {
                raw.texture = MapManager.selectedMap.preview;
            }
            else
            {
                raw.color = Color.clear;
            }
        }
    }
}
