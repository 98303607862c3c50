/*
 * One unit card in the requisition or deploy screen, whose behaviour depends on its Type. Pool
 * cards show owned/limit counts, buy on left click and sell one back on right click. myForce cards
 * are bought copies that flatten and then remove themselves on left click. otherForce cards hide
 * their details behind a foot or vehicle back, and deploy cards select themselves for deployment
 * on press. Hovering sets PoolUnitInfoPanel.selected, and Update eases the scale toward a target
 * that hover or removal sets.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;
using System.Linq;

namespace Strategy.UI.Requisition
{
    public class UnitToken : UGUIBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, IPointerDownHandler
    {
        internal enum Type
        {
            pool, // pool is the army of units not selected (lowest area)
            myForce, // my force is the army slot at the top
            otherForce,
            deploy // this in for the button in the deploy scene
        }

        /// <summary>
        /// Set by Init; a token that was never initialised keeps the default value, pool.
        /// </summary>
        Type type;

        internal UnitStats stats;

        [SerializeField] Image icon, cross;
        [SerializeField] Text cost, limit;
        [SerializeField] Sprite footBack, vehicleBack;

        Vector3 targetScale;  
        bool scalelocked;
        
        /// <summary>
        /// True when the player's pool already holds buyLimit or more of these stats, so a buyLimit
        /// of 0 is always maxed.
        /// </summary>
        internal bool PlayerMaxed(Player p)
        {
            return stats.buyLimit <= p.pool.Count(i => i == stats);
        }

        internal void Init(UnitStats s, Type t, Team team)
        {
            type = t;
            stats = s;
            cost.text = s.pointCost.ToString();

            // The team picks the portrait; the otherForce case below then replaces it.
            icon.sprite = team == Team.blue ? s.bluePortrait : s.redPortrait;

            switch (type)
            {
                case Type.myForce:
                    break;

                case Type.otherForce:
                    cost.enabled = false;
                    limit.enabled = false;
                    button.enabled = false;
                    // Only foot units get footBack, and every other move type gets vehicleBack.
                    switch (stats.moveType)
                    {
                        case UnitStats.MOVETYPE.foot:
                            icon.sprite = footBack;
                            break;

                        default:
                            icon.sprite = vehicleBack;
                            break;
                    }
                    break;

                case Type.deploy:
                    cost.enabled = false;
                    limit.enabled = false;
                    break;
            }
        }

        void Start()
        {
            // The scale at Start becomes the resting size that hover and exit return to.
            targetScale = scale;
        }

        void Update()
        {
            switch (type)
            {
                case Type.myForce:
				int owned = Player.localPlayer.pool.Count(t => t == stats);
                    limit.text = string.Format("{0}/{1}", owned, stats.buyLimit);
                    break;

                // A pool card greys out once the local player owns buyLimit of its type, and
                // OnLeftClick then refuses to buy.
                case Type.pool:
                    owned = Player.localPlayer.pool.Count(t => t == stats);
                    limit.text = string.Format("{0}/{1}", owned, stats.buyLimit);
                    button.interactable = owned < stats.buyLimit;
                    break;
            }

            // The step is 10/distance per second, so the card moves faster as the gap shrinks. For
            // example, a gap of 0.1 with deltaTime 0.02 allows a step of 2, so it lands at once.
            // At zero distance the float division gives infinity, and MoveTowards simply returns
            // the target.
            scale = Vector3.MoveTowards(scale, targetScale, Time.deltaTime*10/Vector3.Distance(scale, targetScale));
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // otherForce cards never show their unit in the info panel.
            if (type != Type.otherForce)
            {
                PoolUnitInfoPanel.selected = stats;
            }

            switch (type)
            {
                case Type.myForce:
                    cross.enabled = true;
                    break;

                default:
                    break;
            }

            // While the card is flattening for removal, hover must not replace the flat target.
            if (!scalelocked)
            {
                targetScale = Vector3.one * 1.1f;
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Exit clears the selection for every type, otherForce included.
            PoolUnitInfoPanel.selected = null;

            switch (type)
            {
                case Type.myForce:
                    cross.enabled = false;
                    break;

                default:
                    break;
            }

            if (!scalelocked)
            {
                targetScale = Vector3.one;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            switch (eventData.button)
            {
                case PointerEventData.InputButton.Left:
                    OnLeftClick();
                    break;

                case PointerEventData.InputButton.Right:
                    OnRightClick();
                    break;

                default:
                    break;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            switch (eventData.button)
            {
                case PointerEventData.InputButton.Left:
                    OnLeftDown();
                    break;

                default:
                    break;
            }
        }

        void OnLeftClick()
        {
            // interactable is false at the buy limit, which blocks buying; deploy and otherForce
            // cards have no left-click action.
            if (!button.interactable)
            {
                return;
            }

            switch (type)
            {
                case Type.pool:
                    // true places the new myForce copy at this card's position.
                    ReqMenuManager.TryAdd(this, Player.localPlayer, true);
                    break;

                case Type.myForce:
                    StartCoroutine(RemoveFromForcePool());
                    break;

                default:
                    break;
            }
        }

        void OnLeftDown()
        {
            if (!button.interactable)
            {
                return;
            }

            switch (type)
            {
                case Type.deploy:
                    Unit.Deselect();
                    DeploymentUI.Select(this);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Right click ignores interactable, so selling works even at the limit, but only on pool
        /// cards.
        /// </summary>
        void OnRightClick()
        {
            switch (type)
            {
                case Type.pool:
                    ReqMenuManager.TryRemove(this);
                    break;

                default:
                    break;
            }
        }

        IEnumerator RemoveFromForcePool()
        {
            // Flattens y to 0 and keeps x and z; scalelocked stops hover and exit from resetting
            // the target.
            targetScale = Vector3.Scale(scale, new Vector3(1, 0, 1));
            scalelocked = true;

            // Exactly 0 is reached because the Update step lands right on the target.
            while (scale.y != 0)
            {
                yield return null;
            }

            // Remove destroys this object, which ends the coroutine.
            ReqMenuManager.Remove(this);

            yield return null;
        }
    }
}
