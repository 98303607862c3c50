/*
 * Info panel that shows the stats of whichever UnitStats is in the static selected field; tokens
 * set it on hover and clear it on exit. A coroutine started in Start polls once per frame. When a
 * new unit is selected, it refills the fields and snaps the panel to faded and 400 units down, and
 * the panel then eases in toward its starting local position. When nothing is selected, it eases
 * out and drifts down.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Strategy.UI.Requisition
{
    public class PoolUnitInfoPanel : UGUIBehaviour
    {
        internal static UnitStats selected;
        UnitStats lastSelected;

        [SerializeField] Text unitCost;
        [SerializeField] Text health, range, move;
        [SerializeField] Text armour, armourPen, indirect;
        [SerializeField] I2.Loc.Localize localizedName, localizedDescription;

        [SerializeField] Image portrait;

        Vector3 defaultLocalPos;

        void Start()
        {
            // Records the layout position as the target the panel slides back to.
            defaultLocalPos = localPos;
            cg.alpha = 0;
            StartCoroutine(Run());
        }

        IEnumerator Run()
        {
            while (enabled)
            {
                if(selected)
                {
                    // A change of selection resets the panel first, so it slides in again even
                    // when it was already showing.
                    if(lastSelected != selected)
                    Set();
                    else if (lastSelected == selected)
                    {
                        cg.alpha = Mathf.Lerp(cg.alpha, 1, Time.deltaTime*6);
                        localPos = Vector3.Lerp(localPos, defaultLocalPos, Time.deltaTime*20);
                        // MoveTowards after the Lerp adds a fixed step of up to 40 units per
                        // second, so the panel actually arrives instead of creeping ever closer.
                        localPos = Vector3.MoveTowards(localPos, defaultLocalPos, Time.deltaTime*40);
                    }
                }
                else
                {
                    // Aiming at -1 rather than 0 keeps the fade quick near zero instead of slowing
                    // down as it gets there.
                    cg.alpha = Mathf.Lerp(cg.alpha, -1, Time.deltaTime*4);
                    localPos = Vector3.Lerp(localPos, Vector3.down*400, Time.deltaTime);
                }
                yield return null;
            }
        }
        
        void Set()
        {
        	lastSelected = selected;
            
            cg.alpha = -1;
            localPos = Vector3.down*400;

            // The portrait follows the local player's team, not the team of whoever owns the unit.
            portrait.sprite = Player.localPlayer.team == Team.blue ? selected.bluePortrait : selected.redPortrait;
            unitCost.text = string.Format("({0})",selected.pointCost);

            health.text = string.Format("{0}", selected.hp);

			// A nonzero minimum range shows as min-max, for example 2-5; otherwise only the
			// maximum shows, for example 5.
			range.text = selected.minAttackRange > 0
				             ? string.Format("{0}-{1}", selected.minAttackRange, selected.attackRange)
				             : string.Format("{0}", selected.attackRange);

            move.text = string.Format("{0}", selected.moveRange);
            armour.text = string.Format("{0}", selected.armour);
            armourPen.text = string.Format("{0}", selected.armourPen);
			indirect.text = string.Format("{0}-{1}", selected.minSuppressDamage, selected.maxSuppressDamage);
            localizedName.SetTerm(selected.localizedName);
            localizedDescription.SetTerm(selected.localizedDescription);
        }
    }
}
