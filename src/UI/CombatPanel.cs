/*
 * Panel previewing a fight between Unit.selected and Unit.hot. UnitPanelChanged opens it only when
 * both exist and are on opposing teams, and Update hides it once either is gone or they share a
 * team. Show fills the power numbers, kill skulls, an outcome label with background colour, and
 * the armour and penetration badges, choosing the layout from the selected unit's attack type.
 */
using UnityEngine;
using UnityEngine.UI;
using SolriVia;
using I2.Loc;

namespace Strategy.UI
{
	public class CombatPanel : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake and used by the static entry point, so only the most recently awoken panel
		/// responds.
		/// </summary>
		static CombatPanel instance;

		[SerializeField]
		Text attack, counter, outcome, attackDR, attackPen, counterDR, counterPen;

		[SerializeField]
		Image leftSkull, rightSkull, outcomeBg, attackDRImg, attackPenImg, counterDRImg, counterPenImg;

		[SerializeField]
		CanvasGroup comparisons;

		/// <summary>
		/// True between Show and Hide, so Update runs its checks only while the panel is up.
		/// </summary>
		bool on = false;

		void Awake()
		{
			instance = this;
			Hide();
		}

		/// <summary>
		/// Guards against a missing unit or a same-team pair before showing.
		/// </summary>
		internal static void UnitPanelChanged()
		{
			if (!Unit.selected || !Unit.hot)
				return;
			
			if (Unit.selected.team == Unit.hot.team)
				return;

			instance.Show();
		}

		void Show()
		{
			on = true;

			comparisons.alpha = 1f;

			switch (Unit.selected.stats.attackType)
			{
				case UnitStats.ATTACKTYPE.direct:
				{
					// The power values come from Prick calls between the two units, with the
					// arguments in the order written.
					float attackerPower = Unit.hot.Prick(Unit.selected);
					float minSuppression = Unit.selected.stats.minSuppressDamage;
					if (minSuppression < 0f)
						minSuppression = 0;
					// minSuppression is clamped to zero first; for example, attackerPower 3.7 and
					// minSuppressDamage -2 give minSuppression 0, and the int cast turns 3.7 into
					// 3, so -3 is passed.
					float defenderPower = Unit.selected.Prick(Unit.hot, -(int)(attackerPower + minSuppression));
					// These two Rangefind results, the second called with true, gate the skulls,
					// the counter colour and some outcome branches.
					bool attackerUnder = Strategy.HexGrid.Rangefind(Unit.selected, Unit.hot);
					bool defenderUnder = Strategy.HexGrid.Rangefind(Unit.hot, Unit.selected, true);

					//Power
					attack.color = GlobalColors.textStandardWhite;
					// The counter number shows in the flavour colour when defenderUnder is false.
					counter.color = defenderUnder ? GlobalColors.textStandardWhite : GlobalColors.textFlavour;
					attack.text = string.Format("{0:0.0}", attackerPower);
					counter.text = string.Format("{0:0.0}", defenderPower);

					//Kills/Victory
					rightSkull.enabled = attackerPower >= Unit.hot.currentHp && attackerUnder;
					// A skull shows only when that side's power reaches the other unit's current
					// HP and its Rangefind check passed.
					leftSkull.enabled = defenderPower >= Unit.selected.currentHp && defenderUnder;

					// The first matching case wins; the kill label compares attackerPower with
					// hot's HP alone, without attackerUnder.
					if (attackerPower >= Unit.hot.currentHp)
					{
						outcome.text = ScriptLocalization.Game_CombatCalc.KILL_BLOW;
						outcomeBg.color = GlobalColors.textBuffedStat;
					}
					else if (defenderPower >= Unit.selected.currentHp && defenderUnder)
					{
						outcome.text = ScriptLocalization.Game_CombatCalc.DEFEAT;
						outcomeBg.color = GlobalColors.textDebuffedStat;
					}
					else if (attackerPower <= 0)
					{
						// Covers non-positive attackerPower; the background turns to the debuff
						// colour only if defenderPower is positive and defenderUnder holds.
						outcome.text = ScriptLocalization.Game_CombatCalc.INEFFEC;
						outcomeBg.color = defenderPower > 0 && defenderUnder ? GlobalColors.textDebuffedStat : GlobalColors.uiPrimaryPanelGrey;
					}
					else if (attackerPower > defenderPower || (!defenderUnder && attackerUnder))
					{
						// A win shows when attackerPower is higher, or when only the attacker's
						// check passed; strictly more than double is major, so 5 against 2 reads
						// MAJ_VIC and 4 against 2 reads MIN_VIC.
						outcome.text = (attackerPower > defenderPower * 2)  ? ScriptLocalization.Game_CombatCalc.MAJ_VIC : ScriptLocalization.Game_CombatCalc.MIN_VIC;
						outcomeBg.color = GlobalColors.textBuffedStat;
					}
					else
					{
						// Defeat uses the same strict doubling test the other way round.
						outcome.text = (defenderPower > attackerPower * 2)  ? ScriptLocalization.Game_CombatCalc.MAJ_DEF : ScriptLocalization.Game_CombatCalc.MIN_DEF;
						outcomeBg.color = GlobalColors.textDebuffedStat;
					}
			
					//DR
					attackDR.enabled = attackDRImg.enabled = Unit.hot.stats.armoured;
					// The attack side shows hot's armour, and selected's armourPen only when hot
					// is armoured and that value is positive.
					if (Unit.hot.stats.armoured)
					{
						attackDR.text = string.Format("-{0}", Unit.hot.stats.armour);
					}

					attackPen.enabled = attackPenImg.enabled = Unit.hot.stats.armoured && Unit.selected.stats.armourPen > 0;
					if (Unit.hot.stats.armoured && Unit.selected.stats.armourPen > 0)
					{
						attackPen.text = string.Format("+{0}", Unit.selected.stats.armourPen);
					}

					// The counter side mirrors the attack side with the two units swapped.
					counterDR.enabled = counterDRImg.enabled = Unit.selected.stats.armoured;
					if (Unit.selected.stats.armoured)
					{
						counterDR.text = string.Format("-{0}", Unit.selected.stats.armour);
					}

					counterPen.enabled = counterPenImg.enabled = Unit.selected.stats.armoured && Unit.hot.stats.armourPen > 0;
					if (Unit.selected.stats.armoured && Unit.hot.stats.armourPen > 0)
					{
						counterPen.text = string.Format("+{0}", Unit.hot.stats.armourPen);
					}
					break;
				}

				// The indirect branch leaves the counter colour as it was set before.
				case UnitStats.ATTACKTYPE.indirect:
				{
					// Shows the suppression range, for example 2-5, in place of a single power
					// number.
					attack.color = GlobalColors.barSupression;
					attack.text = string.Format("{0}-{1}", Unit.selected.stats.minSuppressDamage, Unit.selected.stats.maxSuppressDamage);
					counter.text = "-";

					rightSkull.enabled = leftSkull.enabled = false;
					outcome.text = ScriptLocalization.Game_CombatCalc.BOMBARD;
					outcomeBg.color = GlobalColors.barSupression;

					// All armour and penetration badges are hidden, since no exchange is compared
					// in this case.
					attackDR.enabled = counterDR.enabled = counterDRImg.enabled = attackDRImg.enabled = false;
					attackPen.enabled = counterPen.enabled = counterPenImg.enabled = attackPenImg.enabled = false;

					break;
				}
			}
		}

		/// <summary>
		/// Clears the texts and skulls, resets the outcome background and hides the comparisons by
		/// alpha; the badges are left as they were.
		/// </summary>
		void Hide()
		{
			on = false;
			attack.text = counter.text = outcome.text = string.Empty;
			leftSkull.enabled = rightSkull.enabled = false;
			outcomeBg.color = GlobalColors.uiPrimaryPanelGrey;

			comparisons.alpha = 0f;
		}

		void Update()
		{
			if (!on)
				return;

			// Mirrors the entry checks of UnitPanelChanged, so the panel closes as soon as they
			// stop holding.
			if (!Unit.selected || !Unit.hot || Unit.selected.team == Unit.hot.team)
				Hide();
		}
	}
}
