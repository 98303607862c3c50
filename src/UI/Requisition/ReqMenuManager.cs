/*
 * Runs the requisition screen, where players spend forcePoints on units. Awake clears every pool,
 * falls back to single player when no players exist, creates one pool token per UnitStats in
 * ascending cost order and starts random buying for each AI. TryAdd and Remove adjust points, the
 * player's pool list and the visible tokens in the blue or red area. They mirror each change to
 * other clients by RPC, using the token's index in tokens, so every client must build the same
 * ordered token list. A static instance backs the static helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace Strategy.UI.Requisition
{
    public class ReqMenuManager : ArcaneBehaviour
    {
        /// <summary>
        /// Set in Awake; BeginAutoRequisition checks it, but TryAdd, TryRemove and Remove use it
        /// without a check.
        /// </summary>
        static ReqMenuManager instance;
        [SerializeField] UnitToken tokenPrefab;
        [SerializeField] UnitStats[] statsList;
        [SerializeField] Transform bluePool, redPool;
        /// <summary>
        /// Filled from the children after spawning; its order is the shared index that NetAdd and
        /// NetRemove receive.
        /// </summary>
        [SerializeField, ReadOnly] UnitToken[] tokens;

        void Awake()
        {
            instance = this;

            // Reset unit pools
            foreach(Player p in Player.players)
            {
                p.pool.Clear();
            }

            // Player.localPlayer is used just below, so this fallback has to come before the
            // tokens are spawned.
            if (Player.players.Count <= 0)
            {
                Debug.LogWarning("No players - ReqMenuManager is defaulting to single player");
                Player.InitSinglePlayer();
            }

            // Sort statslist by cost
            statsList = statsList.OrderBy(t => t.pointCost).ToArray();

            // Spawn in statsbuttons and set sprite
            foreach (UnitStats stats in statsList)
            {
                UnitToken token = Instantiate(tokenPrefab, transform);
                // Pool tokens show the local team's portraits, whoever is buying.
                token.Init(stats, UnitToken.Type.pool, Player.localPlayer.team);
            }

            // Find unit tokens
            tokens = GetComponentsInChildren<UnitToken>();

            // Request random armies for AIs
            foreach (Player p in Player.players)
            {
                if (p is PlayerAI)
                {
                    StartCoroutine(AutoRequisition(p));
                }
            }
        }

        static internal void BeginAutoRequisition(Player p)
        {
            if (instance)
            {
                instance.StartCoroutine(instance.AutoRequisition(p));
            }
        }

        // Used by Random button
        public void RandomizeButton()
        {
            StartCoroutine(AutoRequisition(Player.localPlayer, false));
        }

        IEnumerator AutoRequisition(Player p, bool lockIn = true)
        {
            // Buys random units while more than 2 points remain and some unit type is affordable and
            // under its limit, one every 0.1 s; failed attempts also cost a tick.
            while (p.forcePoints > 2 && tokens.Any(d => d.stats.pointCost <= p.forcePoints && !d.PlayerMaxed(p)))
            {
                // A random pick may be unaffordable or at its limit; TryAdd then returns false,
                // and the loop waits and tries again.
                UnitToken t = tokens[Random.Range(0, tokens.Length)];

                TryAdd(t, p);

                yield return new WaitForSeconds(0.1f);
            }

            // Also runs when the loop stopped because nothing else fit. It tries the two cheapest
            // types once each, and each buy happens only if it is affordable and under its limit.
            // For example, with 2 points left and both costing 1, both are bought and 0 points
            // remain.
            if (p.forcePoints >= 2)
            {
                TryAdd(tokens[0], p);
                TryAdd(tokens[1], p);
            }

            // The Random button passes false, so it buys without readying. The local player
            // readies through the ready button so that the online RPC path runs, while other
            // players have ready set directly.
            if (lockIn)
            {
                if(p == Player.localPlayer)
                {
                    ReqReadyButton.ExternalOnClick();
                }
                else
                {
                    p.ready = true;
                }
            }
        }

        /// <summary>
        /// Fails without side effects when points are short or the type is at its buy limit. On
        /// success it deducts the cost, spawns a copy of t in the buyer's team area, records the
        /// stats in the buyer's pool and tells other clients the index of t. spawnAtUnitToken
        /// starts the copy at the position of t.
        /// </summary>
        static internal bool TryAdd(UnitToken t, Player p, bool spawnAtUnitToken = false)
        {
            if (p.forcePoints < t.stats.pointCost)
            {
                return false;
            }

            if (t.PlayerMaxed(p))
            {
                return false;
            }

            p.forcePoints -= t.stats.pointCost;
            UnitToken clone = Instantiate(t, p.team == Team.blue ? instance.bluePool : instance.redPool);
            // A copy on the local team becomes a myForce token, which removes itself on left
            // click; any other copy becomes otherForce, which hides the cost and shows only a foot
            // or vehicle back.
            clone.Init(t.stats, p.team == Player.localPlayer.team ? UnitToken.Type.myForce : UnitToken.Type.otherForce, p.team);

            if (spawnAtUnitToken)
            {
                clone.pos = t.pos;
            }

            p.pool.Add(t.stats);

            // On other clients, NetAdd puts the copy in the area of the team opposite their own.
            if (online)
            {
                instance.photonView.RPC("NetAdd", PhotonTargets.Others,
                    Array.IndexOf(instance.tokens, t));
            }

            return true;
        }

        /// <summary>
        /// Removes one bought unit with the same stats as t from the local player's area, where t
        /// is the pool card that was right-clicked. Returns false when that area is empty or holds
        /// no such unit.
        /// </summary>
        static internal bool TryRemove(UnitToken t)
        {
            UnitToken[] armyTokens = Player.localPlayer.team == Team.blue
                ? instance.bluePool.GetComponentsInChildren<UnitToken>()
                : instance.redPool.GetComponentsInChildren<UnitToken>();

            if (armyTokens.Length == 0)
            {
                return false;
            }

            UnitToken found = armyTokens.FirstOrDefault(d => d.stats == t.stats); // Find unit in army

            if (!found)
            {
                return false;
            }

            Remove(found);

            return true;
        }

        /// <summary>
        /// Undoes a purchase for the local player. It sends the index of the pool token with
        /// matching stats, refunds the cost, clears the info panel selection so the panel does not
        /// stay on a vanished card, removes the first matching pool entry and destroys t. The
        /// refund always goes to the local player.
        /// </summary>
        static internal void Remove(UnitToken t)
        {
            if (online)
            {
                instance.photonView.RPC("NetRemove", PhotonTargets.Others,
                Array.IndexOf(instance.tokens, instance.tokens.First(d => d.stats == t.stats)));
            }
            // Return cost
            Player.localPlayer.forcePoints += t.stats.pointCost;
            PoolUnitInfoPanel.selected = null;
            Player.localPlayer.pool.Remove(t.stats);
            Destroy(t.gameObject);
        }

        /// <summary>
        /// Runs on other clients after a remote TryAdd and ignores indices that are out of range.
        /// The copy goes to the area of the team opposite the local player. It changes no player's
        /// points or pool, only what is shown.
        /// </summary>
        [PunRPC, UsedImplicitly]
        void NetAdd(int tokenIndex)
        {
            if (tokenIndex < 0 || tokenIndex >= tokens.Length)
            {
                return;
            }

            UnitToken token = Instantiate(tokens[tokenIndex],
                Player.localPlayer.team != Team.blue ? instance.bluePool : instance.redPool);
            token.Init(tokens[tokenIndex].stats, UnitToken.Type.otherForce,
                Player.localPlayer.team != Team.blue ? Team.blue : Team.red);
        }

        /// <summary>
        /// Destroys the first token with matching stats in the opponent's area and does nothing if
        /// none matches. Like NetAdd, it changes only what is shown.
        /// </summary>
        [PunRPC, UsedImplicitly]
        void NetRemove(int tokenIndex)
        {
            Debug.Log(string.Format("Net removing token with index {0}", tokenIndex),this);

            if (tokenIndex < 0 || tokenIndex >= tokens.Length)
            {
                return;
            }
            
            UnitToken tokenType = tokens[tokenIndex];

            UnitToken[] armyTokens = Player.localPlayer.team == Team.blue
                ? instance.redPool.GetComponentsInChildren<UnitToken>()
                : instance.bluePool.GetComponentsInChildren<UnitToken>();

            UnitToken found = armyTokens.FirstOrDefault(d => d.stats == tokenType.stats);

            if(found)
            {
                Destroy(found.gameObject);
            }
        }
    }
}
