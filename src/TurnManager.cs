/*
 * Owns the turn order for a fixed two-player game through static state. GameSetup initialises
 * players if needed, sets victory-point goals and starts player 0's turn. EndTurn, run on every
 * client by RPC, closes the active player's turn, ticks all zones and hands the turn to the next
 * index, counting a new round when the index wraps. EndGame sets activePlayerIndex to -1, which
 * blocks further turn changes and resignations.
 */
using System.Linq;
using Strategy.UI;
using SolriVia;
using I2.Loc;
using JetBrains.Annotations;
using UnityEngine;

namespace Strategy
{
    public class TurnManager : ArcaneBehaviour
    {
        internal static TurnManager instance;
        private const int numPlayers = 2;
        internal static int activePlayerIndex = -1;
        internal static int turnNumber = 0;
        /// <summary>
        /// An index of -1 means no game is running, and activePlayer is then null.
        /// </summary>
        internal static Player activePlayer => (activePlayerIndex > -1) ? Player.players[activePlayerIndex] : null;

        [SerializeField] internal AI.AIModule activeAIModule;
        private readonly bool debugThis = false;

        #region setup

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            StartCoroutine(GameSetup());
        }

        private static System.Collections.IEnumerator GameSetup()
        {
            // With no players registered, it falls back to a local single-player setup. The two
            // one-frame yields give the player objects time to initialise before goals are
            // computed.
            if (Player.players.Count <= 0)
            {
                Debug.LogWarning("No players - TurnManager is defaulting to single player");
                Player.InitSinglePlayer();
            }
            yield return null;

            // More setup for after players are Initialized
            yield return null;
            SetupVictoryPoints();
            turnNumber = 0;
            activePlayerIndex = 0;
            Player.players[activePlayerIndex].BeginTurn();
        }

        /// <summary>
        /// Each player's Victory Points defeat Goal will be equal to the number of FRIENDLY
        /// units on the OPPOSING team, plus the opposing team's undeployed units if it has a
        /// Deploy zone, -1 if the map has no Victory zones - 
        /// Minimum of 1. Maximum of 11.
        /// </summary>
        private static void SetupVictoryPoints()
        {
            // Online, each client computes the goal the opponent must reach from the local
            // player's own forces. It sends that goal by RPC to the other index, so both goals
            // reach every client.
            if (online)
            {
                instance.photonView.RPC("SetVpGoal", PhotonTargets.All,
                    (Player.localPlayer.index + 1) % numPlayers, CalculateVpGoal(Player.localPlayer));
            }
            else // Offline
            {
                Player.players[0].vpGoal = CalculateVpGoal(Player.players[1]);
                Player.players[1].vpGoal = CalculateVpGoal(Player.players[0]);
            }
        }

        /// <summary>
        /// Example: 5 units, 3 in the pool, a deploy zone on the opponent's team and a victory zone
        /// on the map gives 5 + 3 - 0 = 8. Without a victory zone it gives 7. No units and an empty
        /// pool give -1, which is clamped to 1.
        /// </summary>
        private static int CalculateVpGoal(Player opponent)
        {
            bool foundVictoryType = false, foundDeployType = false;
            foreach (Zone z in Zone.allZones)
            {
                switch (z.stats.subtype)
                {
                    case ZoneType.victory:
                        foundVictoryType = true;
                        break;
                    case ZoneType.deploy:
                        if (z.team == opponent.team) foundDeployType = true;
                        break;
                }
            }
            return Mathf.Clamp(opponent.units.Count + (foundDeployType ? opponent.pool.Count : 0) - (foundVictoryType ? 0 : 1), 1, 11);
        }

        private void OnDisable()
        {
            Player.TerminateGame();
        }

        #endregion

        internal void TryEndTurn()
        {
            // Only the local player on their turn, or any client while an AI is active, may
            // request the end of the turn.
            if (!Player.localPlayer.isMyTurn && !(activePlayer is PlayerAI)) return;
            photonView.RPC("EndTurn", PhotonTargets.All);
        }

        [PunRPC, UsedImplicitly]
        private void EndTurn()
        {
            if (activePlayerIndex < 0) return;
            Unit.Deselect();
            activePlayer.EndTurn();
            Team endingTeam = activePlayer.team;
            foreach (Zone z in Zone.allZones)
            {
                if (!z) continue;
                z.EndTurn(endingTeam);
            }
            // Checked again because the calls above may reset the index to -1, as EndGame does.
            // The turn then does not advance.
            if (activePlayerIndex < 0) return;
            activePlayerIndex++;
            // With two players, going from index 1 back to 0 increments turnNumber, so one turn
            // number covers both players.
            if (activePlayerIndex >= numPlayers)
            {
                activePlayerIndex = 0;
                turnNumber++;
            }
            activePlayer.BeginTurn();
            TurnTimer.NewTurn();

        }

        internal static void EndGame()
        {
            Debug.Log("TurnManager.EndGame()");
            if (activePlayer != null) activePlayer.EndTurn();
            activePlayerIndex = -1;
            TurnTimer.DisableTimer();
        }

        internal static void Resign(int otherPlayerID)
        {
            // Ignores IDs outside the player list and resignations after the game has ended.
            if (Player.players.Count <= otherPlayerID) return;
            if (activePlayerIndex < 0) return;
            instance.photonView.RPC("ResignRPC", PhotonTargets.All, otherPlayerID);
        }

        [PunRPC, UsedImplicitly]
        private void ResignRPC(int otherPlayerID)
        {
            // Raises that player's victory points to their goal before CheckVictory runs.
            Player.players[otherPlayerID].victoryPoints = Player.players[otherPlayerID].vpGoal;
            VictoryManager.CheckVictory();
        }

        [PunRPC, UsedImplicitly]
        private void SetVpGoal(int id, int vps)
        {
            Player.players[id].vpGoal = vps;
        }
    }
}
