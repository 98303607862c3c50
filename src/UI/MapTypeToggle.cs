/*
 * Each toggle owns one map category. On change it writes its state into that category's static
 * flag, then finds the LoadAllMaps in the scene and rebuilds the list. The flags start true and,
 * being static, keep their values after this object is gone.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Strategy.UI
{
    public class MapTypeToggle : UGUIBehaviour
    {
        [SerializeField] private MapType type = MapType.workshop;
        internal static bool customShown = true;
        internal static bool includedShown = true;
        internal static bool workshopShown = true;

        private void Start()
        {
            toggle.onValueChanged.AddListener(Toggle);
        }

        private void Toggle(bool value)
        {
            switch (type)
            {
                case MapType.custom: customShown = value;
                    break;
                case MapType.included: includedShown = value;
                    break;
                case MapType.workshop: workshopShown = value;
                    break;
            }
            FindObjectOfType<LoadAllMaps>().ReadAllMaps();
        }
    }
}
