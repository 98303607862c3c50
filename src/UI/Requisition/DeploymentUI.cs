/*
 * Deployment panel that lists the local player's unit pool as tokens sorted by point cost and
 * tracks the token being placed. Select marks a token, sets Zone.deploying and flashes the
 * player's deploy zones. TryDeploy creates the unit on the hovered hex, removes the token and its
 * stats from the pool, clears the selection and recalculates team vision. The panel closes itself
 * once the pool is empty or there is no local player.
 */
using UnityEngine;
using System.Linq;
using Strategy;

namespace Strategy.UI.Requisition
{
    public class DeploymentUI : MonoBehaviour
    {
        [SerializeField]
        Transform listParent;
        [SerializeField]
        UnitToken tokenPrefab;

        internal static UnitToken selected { get; private set; }

        void Start()
        {
            if (Player.localPlayer == null)
                return;
                        
            // This replaces the pool list itself, so later reads see the cost order too; OrderBy
            // is stable, so equal costs keep their previous order.
            Player.localPlayer.pool = Player.localPlayer.pool.OrderBy(t => t.pointCost).ToList();
            
            foreach (var stats in Player.localPlayer.pool)
            {
                UnitToken token = Instantiate(tokenPrefab, listParent);
                token.Init(stats, UnitToken.Type.deploy, Player.localPlayer.team);
            }
        }

        void Update()
        {
            if (Player.localPlayer == null || Player.localPlayer.pool.Count <= 0)
            {
                ClosePanel();
            }

            // A right click or releasing the left button cancels the current selection.
            if (selected != null && Input.GetMouseButtonDown(1))
            {
                DeselectDeployToken();
            }

            if (selected != null && Input.GetMouseButtonUp(0))
            {
                DeselectDeployToken();
            }
        }

        void ClosePanel()
        {
            gameObject.SetActive(false);

            if (Player.localPlayer == null)
                return;

            // Closing also dims every deploy zone of the local player.
            foreach (Zone zone in Player.localPlayer.deployZones)
            {
                zone.ReduceAlpha();
            }
        }

        internal static void Select(UnitToken newToken)
        {
            selected = newToken;
            // The static flag tells zones that a placement is in progress until
            // DeselectDeployToken clears it.
            Strategy.Zone.deploying = true;

            foreach (Zone zone in Player.localPlayer.deployZones)
            {
                zone.FlashDeployZone();
            }
        }

        internal static void TryDeploy() //Try to deploy
        {
            // Does nothing with no selected token or when the hovered hex is already occupied.
            if (!selected || Hex.hot.occupied)
                return;

            MapManager.instance.CreateUnit((int)Player.localPlayer.team, selected.stats.id, Hex.hot.gridLoc);
            Destroy(selected.gameObject);

            // List.Remove drops only the first matching entry, so duplicate stats in the pool each
            // keep their own slot.
            Player.localPlayer.pool.Remove(selected.stats);

            DeselectDeployToken();

            // Vision is recalculated after the unit exists, so the new unit counts toward its
            // team's view.
            HexGrid.CalculateTeamVision();
        }

        public static void DeselectDeployToken()
        {
            selected = null;
            Strategy.Zone.deploying = false;
        }
    }
}
