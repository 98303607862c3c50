/*
 * Holds plain tooltip data and a pointer trigger. The trigger shows the shared tooltip panel when
 * the pointer enters its UI element and hides it when the pointer leaves.
 */
namespace Strategy.UI {
    using UnityEngine;
    using UnityEngine.EventSystems;

    [System.Serializable] public class Tooltip {
        [SerializeField] internal Sprite icon;
        /// <summary>
        /// Empty defaults keep the panel from getting null text when a field is left unset.
        /// </summary>
        [SerializeField] internal string title = string.Empty;
        [Multiline]
        [SerializeField] internal string desc = string.Empty;
    }

    public class TooltipTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
        [SerializeField] private Tooltip tooltip;
        [SerializeField] private BuffBadge buffBadge; // If a buff badge is present, the buff badge will be shown instead of the normal tooltip.

        public void OnPointerEnter(PointerEventData eventData) {
            if (buffBadge) {
                TooltipPanel.Show(buffBadge);
            } else if (tooltip != null) {
                TooltipPanel.Show(tooltip);
            }
        }

        public void OnPointerExit(PointerEventData eventData) {
            // Hides the panel whichever kind of tooltip it is showing.
            TooltipPanel.Hide();
        }
    }
}
