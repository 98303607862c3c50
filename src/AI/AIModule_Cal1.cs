/*
 * Runs a simple AI turn on the master client only: it deploys pooled units into free deploy zones,
 * attacks with every unit that can, moves units next to random enemies, then attacks again before
 * ending the turn. Attack and move orders finish asynchronously, so each routine waits on the
 * shared calledBack flag, which Callback sets and the waiting loop resets before the next order.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Strategy.AI
{
    public class AIModule_Cal1 : AIModule
    {
        private bool calledBack;

        /// <summary>
        /// Every client runs the base setup, but only the master client drives the AI, so the
        /// turn's orders are issued once.
        /// </summary>
        internal override void BeginTurn(PlayerAI ai)
        {
            base.BeginTurn(ai);
            if (!PhotonNetwork.isMasterClient) return;
            StartCoroutine(TurnRoutine());
        }

        private void Callback()
        {
            calledBack = true;
        }

        /// <summary>
        /// The second attack pass lets units that moved into range attack in the same turn. It only
        /// does so if canAttack is still true for them.
        /// </summary>
        private IEnumerator TurnRoutine()
        {
            if (ai.pool.Count > 0) yield return StartCoroutine(DeployRoutine());
            yield return StartCoroutine(AttackRoutine());
            yield return StartCoroutine(MoveRoutine());
            yield return StartCoroutine(AttackRoutine());
            EndTurn();
        }

        private IEnumerator AttackRoutine()
        {
            Log("AIModule_Cal1.AttackRoutine", this);
            // Walks the list by index from the end. Removing the unit at or after the current
            // index while waiting does not shift the units still to visit.
            for (int i = ai.units.Count - 1; i >= 0; i--)
            {
                Unit u = ai.units[i];
                Log($"AIModule_Cal1: Evaluating unit {u.name}", u);
                if (!u.canAttack) continue;
                Unit[] targets = HexGrid.FindAllPossibleTargets(u).ToArray();
                if (targets.Length <= 0) continue;
                Debug.Log($"AIModule_Cal1: {u.name} attacking {targets[0].name}", targets[0]);
                // A refused order invokes no callback, so the loop skips the wait instead of
                // blocking forever on calledBack.
                if (!u.AttackOrder(targets[0], Callback)) continue;
                while (!calledBack) yield return null;
                calledBack = false;
            }
        }

        private IEnumerator MoveRoutine()
        {
            Debug.Log("AIModule_Cal1.MoveRoutine", this);
            foreach (Unit u in ai.units)
            {
                Log($"AIModule_Cal1: Evaluating unit {u.name}", u);
                if (u.movePoints <= 0) continue;
                if (otherPlayer.units.Count < 1) continue;
                // Random.Range with int bounds excludes the maximum and returns 0 or 1, so
                // deploying units skip moving half the time.
                if (u.stats.deploys && Random.Range(0, 2) == 0) continue;
                // Checks that at least one enemy has a free, passable neighbour hex, so the random
                // search below has something to find.
                if (!otherPlayer.units.Any(e => e.hex.adjacent.Any(h => h != null && !h.knownImpassable && !h.occupied))) continue;
                Hex targetHex = null;
                while (targetHex == null)
                {
                    // Picks a random enemy and takes the first free adjacent hex, retrying with
                    // another enemy when all neighbours are blocked.
                    Unit randomUnit = otherPlayer.units[Random.Range(0, otherPlayer.units.Count)];
                    foreach (Hex h in randomUnit.hex.adjacent)
                    {
                        if (h == null || h.knownImpassable || h.occupied) continue;
                        targetHex = h;
                        break;
                    }
                }
                if (!u.MoveOrder(targetHex, Callback)) continue;
                while (!calledBack) yield return null;
                calledBack = false;
            }
        }

        private IEnumerator DeployRoutine()
        {
            Log("AIModule_Cal1.DeployRoutine", this);
            // Places one pooled unit per frame at the first unoccupied deploy zone. It stops as
            // soon as no zone is free, leaving the remaining units in the pool.
            while (ai.pool.Count > 0)
            {
                var emptyZones = ai.deployZones.Where(z => !z.hex.occupied).ToList();
                if (emptyZones.Count <= 0) yield break;
                Unit.Create(
                    MapManager.instance.unitPrefab, 
                    ai.pool[0], ai.team, 
                    emptyZones[0].gridLoc, 
                    PhotonNetwork.AllocateViewID(), 
                    MapManager.instance.unitParent);
                ai.pool.RemoveAt(0);
                yield return null;
            }
        }
    }
}
