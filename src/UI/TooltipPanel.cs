/*
 * Single tooltip panel for two kinds of content. A plain `Tooltip` writes its literal title and
 * description, while a `BuffBadge` sets localization terms that fill the same text fields.
 */
namespace Strategy.UI {
	using UnityEngine;
    using UnityEngine.UI;

    public class TooltipPanel : UGUIBehaviour {

#pragma warning disable 169
        [SerializeField] private Image icon;
        [SerializeField] private Text title;
        [SerializeField] private Text desc;

        [SerializeField] private I2.Loc.Localize localizedTitle;
        [SerializeField] private I2.Loc.Localize localizedDesc;
#pragma warning restore 169

	    private static TooltipPanel instance;
        void Start() {
            // `Start` records the panel and then deactivates it, so `Show` calls before `Start` do
            // nothing.
            instance = this;
            gameObject.SetActive(false);
        }

        internal static void Show(Tooltip tip) {
            if (instance)
                instance.ShowTooltip(tip);
        }

        internal static void Show(BuffBadge buff) {
            if (instance)
                instance.ShowTooltip(buff);
        }

        internal static void Hide() {
            if (instance)
                instance.gameObject.SetActive(false);
        }

        private void ShowTooltip(Tooltip tip) {
            gameObject.SetActive(true);
            // The icon is hidden when there is no sprite, instead of drawing an empty image.
            icon.enabled = tip.icon != null;
            icon.sprite = tip.icon;
            title.text = tip.title;
            desc.text = tip.desc;
            // Localization is switched off so the literal title and description stay in place of
            // the translated terms.
            localizedTitle.enabled = localizedDesc.enabled = false;
        }

        private void ShowTooltip(BuffBadge buff) {
            gameObject.SetActive(true);
            icon.enabled = buff.icon != null;
            icon.sprite = buff.icon;
            localizedTitle.SetTerm(buff.localizedName);
            localizedDesc.SetTerm(buff.localizedDesc);
            // Enabled again so the localization components write the buff's translated name and
            // description.
            localizedTitle.enabled = localizedDesc.enabled = true;
        }
    }
}
