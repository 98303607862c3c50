/*
 * Shows a unit's details on one of two panels, the selection panel or the hover panel, chosen by
 * GameObject name. `Show` stores the unit and fills its fixed stats, portrait, colours and badges
 * once. `Update` then refreshes fighting strength, health and move points every frame while the
 * panel is on. `Hide` clears everything. Both `Show` and `Hide` notify `CombatPanel`. Selection
 * and hide calls also drive the matching `TerrainPanel`, and `TerrainHover` reuses the hover panel
 * to show a hex.
 */
namespace Strategy.UI {
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class UnitPanel : MonoBehaviour {
#pragma warning disable 169, 649
        [Header("Panels")]
        [SerializeField] private GameObject indirectPanel;
        [SerializeField] private GameObject armourPanel;

        [Header("Images")]
        [SerializeField] private Image portrait;

        [SerializeField] private Image healthBar;
        [SerializeField] private Image healthCircle;

        [Header("Text Fields")]
        [SerializeField] private Text unitName;
        [Header("Text Fields")]
        [SerializeField] private Text fightStr;
        [Header("Text Fields")]
        [SerializeField] private Text hp;
        [Header("Text Fields")]
        [SerializeField] private Text indirect;
        [Header("Text Fields")]
        [SerializeField] private Text move;
        [Header("Text Fields")]
        [SerializeField] private Text range;
        [Header("Text Fields")]
        [SerializeField] private Text armour;
        [SerializeField] private I2.Loc.Localize localizedName;

        [Header("Sliders")]
        [SerializeField] private Slider fightSlider;
        [SerializeField] private Slider fullSlider;

        [Header("Badges")]
        [SerializeField] private GameObject furyBadge;
        [SerializeField] private GameObject flankerBadge;
        [SerializeField] private GameObject deploysBadge;
        [SerializeField] private GameObject indirectBadge;
        [SerializeField] private GameObject armourBadge;
        [SerializeField] private GameObject antiArmourBadge;
#pragma warning restore 169, 649

        private static UnitPanel selected;
        private static UnitPanel hover;

        /// <summary>
        /// Unit being shown; `on` tells `Update` whether to refresh it.
        /// </summary>
        private Unit u;
        private bool on;

        void Awake() {
            if (name.Contains("Selection")) {
                selected = this;
            } else if (name.Contains("Hover")) {
                hover = this;
            }
            Hide();
        }
        
        void Update () {
            if (!on) { return; }

            // Unity's bool conversion is false for a destroyed unit, so the panel clears itself
            // when the unit dies.
            if (!u) {
                Hide();
                return;
            }

	        fightStr.text = string.Format("{0}", u.fightingHp);
            hp.text = string.Format("{0} / {1}", u.currentHp, u.stats.hp);
            move.text = string.Format("{0} / {1}", u.movePoints, u.stats.moveRange);
	        move.color = u.movePoints > 0 ? GlobalColors.textStandardWhite : GlobalColors.textFlavour;

            // Both sliders use the unit's maximum hp as `maxValue`, which `Show` sets.
            fightSlider.value = u.fightingHp;
            fullSlider.value = u.currentHp;
        }

        internal static void SetSelected(Unit u) {
            if (selected)
                selected.Show(u);
            // Reads `u.hex` even when no selection panel exists, so `u` must not be null.
            TerrainPanel.SetSelected(u.hex);
        }

        internal static void SetHover(Unit u) {
            if (hover)
                hover.Show(u);
        }

        private void Show(Unit unit) {
            u = unit;
            on = true;
            
            unitName.enabled = true;
		    localizedName.SetTerm(u.stats.localizedName);
	        // Blue units get the blue portrait; any other team gets the red one.
	        portrait.sprite = u.team == Team.blue ? u.stats.bluePortrait : u.stats.redPortrait;
            portrait.color = Color.white;

            // The indirect line appears only for units with suppress damage, so a minimum of 2 and
            // maximum of 4 shows "2 - 4".
            indirect.text = u.stats.minSuppressDamage > 0 ? string.Format("{0} - {1}", u.stats.minSuppressDamage, u.stats.maxSuppressDamage) : string.Empty;
            // A minimum range above 0 gives a span, for example "2 - 5". Otherwise only the
            // maximum shows, for example "5".
            range.text = u.stats.minAttackRange > 0 ? string.Format("{0} - {1}", u.stats.minAttackRange, u.stats.attackRange) : string.Format("{0}", u.stats.attackRange);
            // Armour of 0 leaves the field blank.
            armour.text = u.stats.armour > 0 ? string.Format("{0}", u.stats.armour) : string.Empty;

            // Colours follow the unit's team: blue uses the friendly bar, other teams use the
            // enemy bar.
            healthBar.color = u.team == Team.blue ? GlobalColors.barFriendlyHealth : GlobalColors.barEnemyHealth;
            healthCircle.color = u.team == Team.blue ? GlobalColors.bluePrimary : GlobalColors.redPrimary;

            fullSlider.maxValue = fightSlider.maxValue = u.stats.hp;

            InitBadges();

            // Tells the combat panel that the shown unit changed.
            CombatPanel.UnitPanelChanged();
        }

        internal static void HideSelected() {
            if (selected)
                selected.Hide();
            // Clears the terrain selection together with the unit selection.
            TerrainPanel.HideSelected();
        }

        internal static void HideHover() {
            if (hover)
                hover.Hide();
            TerrainPanel.HideHover();
        }

        internal static void TerrainHover(Hex hex) {
            // Without a hover panel, terrain hover does nothing.
            if (!hover) return;
            // `Hide` runs first so unit values and badges clear and `Update` stops refreshing.
            // Only the hex's localized name and badge sprite are then set.
            hover.Hide();
            hover.localizedName.SetTerm(hex.stats.localizedName);
            hover.portrait.sprite = hex.stats.badge;
            hover.portrait.color = Color.white;
        }

        private void Hide() {
            // Clearing `on` stops `Update` from writing values back.
            on = false;
            unitName.enabled = false;
            armour.text = range.text = move.text = indirect.text = hp.text = fightStr.text = string.Empty;
            portrait.color = Color.clear;
            fightSlider.value = fullSlider.value = 0f;

            // Both health graphics go neutral grey while empty.
            healthCircle.color = healthBar.color = GlobalColors.uiSecondaryPanelGrey;

            DeactivateBadges();

            // Hiding also notifies the combat panel, as `Show` does.
            CombatPanel.UnitPanelChanged();
        }

        /// <summary>
        /// Each badge mirrors one stat flag. Indirect depends on the attack type, armour on armour
        /// above 0, and anti-armour on armour penetration above 0.
        /// </summary>
        private void InitBadges() {
            furyBadge.SetActive(u.stats.fury);
            flankerBadge.SetActive(u.stats.flanker);
            deploysBadge.SetActive(u.stats.deploys);
            indirectBadge.SetActive(u.stats.attackType == UnitStats.ATTACKTYPE.indirect);
            armourBadge.SetActive(u.stats.armour > 0);
            antiArmourBadge.SetActive(u.stats.armourPen > 0);
        }

        private void DeactivateBadges() {
            furyBadge.SetActive(false);
            flankerBadge.SetActive(false);
            deploysBadge.SetActive(false);
            indirectBadge.SetActive(false);
            armourBadge.SetActive(false);
            antiArmourBadge.SetActive(false);
        }
    }
}
