/*
 * Shows one map in the list. Init copies the name, the preview and a creator and date line chosen
 * by map type from a MapInfo, and Select hands that MapInfo to CustomMapManager.SetSelected.
 */
using JetBrains.Annotations;
using Strategy.MapEdit;
using UnityEngine;
using UnityEngine.UI;

namespace Strategy.UI
{
    public class UIMapInfo : MonoBehaviour
    {
        [SerializeField] private Text mapName;
        [SerializeField] private Text creator;
        [SerializeField] private Text date;
        [SerializeField] private RawImage preview;
        [SerializeField] private Image steam;
        [SerializeField] private Image logo;

        private MapInfo info;

        internal void Init(MapInfo mapInfo)
        {
            info = mapInfo;
            mapName.text = info.name;
            // Without a preview texture, the prefab's own image stays in place.
            if (info.preview != null)
            {
                preview.texture = info.preview;
            }

            // The stored Unix time becomes short time and date strings; included maps do not use
            // them.
            System.DateTime dateTime = MapEditor.UnixToDateTime(info.unixTime);
            string time = dateTime.ToShortTimeString();
            string date = dateTime.ToShortDateString();

            // The Steam badge shows only for workshop maps, and the logo only for included maps.
            steam.enabled = info.type == MapType.workshop;
            logo.enabled = info.type == MapType.included;
            
            switch (info.type)
            {
                case MapType.included:
                    creator.text = $"Included Map";
                    this.date.text = string.Empty;
                    break;
                
                case MapType.custom:
                    creator.text = $"Last saved by {info.creator}";
                    this.date.text = $"Last saved at {time}, {date}";
                    break;
                
                case MapType.workshop:
                    creator.text = $"Created by {info.creator}";
                    this.date.text = $"Uploaded on {time}, {date}";
                    break;
                
                default:
                    creator.text = string.Empty;
                    this.date.text = string.Empty;
                    break;
            }

            // Scale is set back to one once the item has been created under the list parent.
            transform.localScale = Vector3.one;
        }

        [UsedImplicitly]
        private void Select()
        {
            CustomMapManager.SetSelected(info);
        }
    }
}
