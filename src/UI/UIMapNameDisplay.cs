/*
 * On each enable, writes the selected map's name into this object's Text, and leaves the text as
 * it is when no map is selected.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Strategy.UI
{
    public class UIMapNameDisplay : MonoBehaviour
    {
        private void OnEnable()
        {
            if (MapManager.selectedMap == null)
                return;

            GetComponent<Text>().text = MapManager.selectedMap.name;
        }
    }
}
