/*
 * Fills a terrain readout with a hex's name, elevation, cover and move cost, colouring each value
 * by whether it helps or hurts. Two panels are used, one for selection and one for hover, chosen
 * by GameObject name. Static methods route to whichever panel exists.
 */
namespace Strategy.UI {
	using UnityEngine;
    using UnityEngine.UI;

    public class TerrainPanel : MonoBehaviour {
#pragma warning disable 169, 649
        [SerializeField] private Text terrainName;
        [SerializeField] private Text elevation;
        [SerializeField] private Text cover;
        [SerializeField] private Text cost;

        [SerializeField] private I2.Loc.Localize localizedName;

#pragma warning restore 169, 649

        /// <summary>
        /// Cost colour for sticky terrain.
        /// </summary>
        private static readonly Color stickyColor = new Color(0.5f, 0.7f, 1f);
        
        /// <summary>
        /// Last hex shown; kept only for reference, since the panel reads values once in `Show`.
        /// </summary>
        private Hex h;

        private static TerrainPanel selected;
        private static TerrainPanel hover;
        
        void Awake() {
            // "Selection" is checked first. A name containing neither word registers nothing, and
            // a later panel with the same word replaces the earlier one.
            if (name.Contains("Selection")) {
                selected = this;
            } else if (name.Contains("Hover")) {
                hover = this;
            }
            // Panels start with empty text and a hidden name.
            Hide();
        }

        internal static void SetSelected(Hex h) {
            if (selected)
                selected.Show(h);
        }

        internal static void SetHover(Hex h) {
            if (hover)
                hover.Show(h);
        }

        private void Show(Hex hex) {
            h = hex;

            terrainName.enabled = true;
            localizedName.SetTerm(h.stats.localizedName);

            var elev = h.stats.elevation;
            // Positive values get a plus sign, so 2 shows "+2", 0 shows "0" and -1 shows "-1".
            elevation.text = elev > 0 ? string.Format("+{0}", elev) : string.Format("{0}", elev);
            if (elev < 0) {
                elevation.color = GlobalColors.textDebuffedStat;
            } else if (elev > 0) {
                elevation.color = GlobalColors.textBuffedStat;
            } else {
                elevation.color = GlobalColors.textStandardWhite;
            }

            var covBon = h.stats.coverBonus;
            // Cover is compared as a float, so a bonus of 0.5 shows "+0.5" in the buff colour.
            cover.text = covBon > 0 ? string.Format("+{0}", covBon) : string.Format("{0}", covBon);
            if (covBon < 0f) {
                cover.color = GlobalColors.textDebuffedStat;
            } else if (covBon > 0f) {
                cover.color = GlobalColors.textBuffedStat;
            } else {
                cover.color = GlobalColors.textStandardWhite;
            }

            // Impassable is encoded as -1 so the cost text falls through to "-".
            var cos = h.stats.impassable ? -1 : h.stats.movePrice;
            cost.text = cos >= 0 ? string.Format("{0}", cos) : "-";
            // Colour priority is impassable, then sticky, then cost above 1. A sticky hex costing
            // 3 therefore shows the sticky colour, not the debuff colour.
            if (h.stats.impassable) {
                cost.color = GlobalColors.textFlavour;
            } else if (h.stats.sticky) {
                cost.color = stickyColor;
            } else if (cos > 1) {
                cost.color = GlobalColors.textDebuffedStat;
            } else {
                cost.color = GlobalColors.textStandardWhite;
            }
        }

        internal static void HideSelected() {
            if (selected)
                selected.Hide();
        }

        internal static void HideHover() {
            if (hover)
                hover.Hide();
        }

        private void Hide() {
            // The name is hidden by disabling its text, so its localization term stays set until
            // the next `Show`.
            terrainName.enabled = false;
            elevation.text = cost.text = cover.text = string.Empty;
        }
    }
}
