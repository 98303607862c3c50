/*
 * Runs an AI turn on the master client that moves each unit toward the nearest enemy and attacks
 * when close enough. BeginTurn fills the queues, then AIRoutine deploys pooled units and calls
 * UpdateUnitPass3 once per pass. Each pass dequeues one unit and issues an attack or move order.
 * Orders pass no callback, so each unfinished pass is followed by a fixed two-second wait rather
 * than a completion signal. The turn ends when a pass reports it is done or after 15 passes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Strategy.AI
{
    public class AIModule_Zac1 : AIModule
    {
        private readonly Queue<Unit> phase1 = new Queue<Unit>();
        private readonly Queue<Unit> phase2 = new Queue<Unit>();
        private readonly Queue<Unit> actionQueue = new Queue<Unit>();

        /// <summary>
        /// The queues are rebuilt before the routine starts, because UpdateUnitPass3 consumes
        /// actionQueue.
        /// </summary>
        internal override void BeginTurn(PlayerAI ai)
        {
            base.BeginTurn(ai);
            if (!PhotonNetwork.isMasterClient) return;
            BuildUnitQueue();
            StartCoroutine(AIRoutine());
        }

        private IEnumerator AIRoutine()
        {
            if (ai.pool.Count > 0) yield return StartCoroutine(TryAIDeploy(ai));

            // Caps the turn at 15 passes. A unit that keeps moving is requeued each time, so this
            // bound is what always ends the turn.
            int loopsLeft = 15;
            bool finished = false;
            while (!finished && loopsLeft > 0)
            {
                finished = UpdateUnitPass3();
                loopsLeft--;
                if (finished) continue;
                yield return new WaitForSeconds(2);
            }
            if (debugThis) Debug.Log("AI ending turn");
            EndTurn();
        }
        
        /// <summary>
        /// Works like the Cal1 deploy step: one pooled unit per frame into the first free deploy
        /// zone, stopping when none is free.
        /// </summary>
        private IEnumerator TryAIDeploy(Player ai)
        {
            while (ai.pool.Count > 0)
            {
                var emptyZones = ai.deployZones.Where(z => !z.hex.occupied).ToList();
                if (emptyZones.Count <= 0) yield break;
                Unit.Create(MapManager.instance.unitPrefab, ai.pool[0], ai.team, emptyZones[0].gridLoc, PhotonNetwork.AllocateViewID(), MapManager.instance.unitParent);
                ai.pool.RemoveAt(0);
                yield return null;
            }
        }

        /// <summary>
        /// Indirect-attack units go to phase1 and the rest to phase2. Every unit also goes into
        /// actionQueue in list order, which is the only queue read here.
        /// </summary>
        private void BuildUnitQueue()
        {
            phase1.Clear();
            phase2.Clear();
            actionQueue.Clear();
            foreach (Unit u in ai.units)
            {
                if (u.stats.attackType == UnitStats.ATTACKTYPE.indirect) phase1.Enqueue(u);
                else phase2.Enqueue(u);
                actionQueue.Enqueue(u);
            }
        }


        /// <summary>
        /// Returns true when the turn should end: no enemies, no own units, or nothing left to
        /// order. The enemy check also keeps FindClosestUnit from reading an empty list.
        /// </summary>
        internal bool UpdateUnitPass3()
        {
            if (otherPlayer.units.Count < 1)
            {
                if (debugThis) Debug.Log("player has no units, I guess we're done here");
                return true;
            }

            if (ai.units.Count < 1)
            {
                if (debugThis) Debug.Log("! have no units, I guess we're done here");
                return true;
            }

            if (actionQueue.Count < 1)
            {
                if (debugThis) Debug.Log("Action queue is empty, I guess we're done here");
                return true;
            }

            Unit orderedUnit = actionQueue.Dequeue();
            Unit targetUnit = FindClosestUnit(orderedUnit);
            if (orderedUnit.stats.deploys)
            {

                // Using distance for deployment evaluations because deploying units 
                // don't need remotes to be set to can run rangefind.
                bool inRange = HexGrid.Rangefind(orderedUnit, targetUnit, false);
                // A deploying unit counts as point blank when its distance is below 0.866 times
                // minAttackRange. For example, a minAttackRange of 2 gives a threshold of 1.732. A
                // point-blank unit neither attacks nor moves.
                bool pointBlank = Vector3.Distance(orderedUnit.pos, targetUnit.pos) <
                                  0.866 * orderedUnit.stats.minAttackRange;
                if (inRange && !pointBlank)
                {
                    orderedUnit.AttackOrder(targetUnit, null);
                }
                else if (!pointBlank)
                {
                    orderedUnit.MoveOrder(targetUnit.hex, null);
                }
            }
            else
            {
                // A unit attacks when it is adjacent to the target or has already spent move
                // points. Otherwise it moves toward the target and is requeued, so a later pass
                // can attack after the move.
                if (orderedUnit.hex.adjacent.Contains(targetUnit.hex) || orderedUnit.movePoints < orderedUnit.stats.moveRange)
                {
                    orderedUnit.AttackOrder(targetUnit, null);
                }
                else
                {
                    orderedUnit.MoveOrder(targetUnit.hex, null);
                    actionQueue.Enqueue(orderedUnit);
                }
            }

            return false;
        }


        /// <summary>
        /// Linear scan for the nearest enemy by world distance. Because the comparison is strict,
        /// ties keep the earlier list entry. The caller guarantees the list is not empty.
        /// </summary>
        private Unit FindClosestUnit(Unit unit)
        {
            List<Unit> enemies = otherPlayer.units;
            float dist = Vector3.Distance(unit.pos, enemies[0].pos);
            int index = 0;
            for (int i = 1; i < enemies.Count; i++)
            {
                float newDist = Vector3.Distance(unit.pos, enemies[i].pos);
                if (!(newDist < dist)) continue;
                dist = newDist;
                index = i;
            }

            return enemies[index];
        }
    }
}
