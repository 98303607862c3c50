/*
 * A coroutine Start repeats a cycle: wait a random delay, then fire a random number of bursts.
 * Each burst emits a sparkler effect and an FMOD event at this object, with a fixed gap between
 * bursts.
 */
using System.Collections;
using UnityEngine;

namespace SolriVia
{
    public class TimedEffectEmitter : SuperBehaviour
    {
        [SerializeField] private string fmodEvent = string.Empty;
        [SerializeField] private string sparklerAgent = string.Empty;
        [SerializeField] private int minBursts = 1;
        [SerializeField] private int maxBursts = 1;
        [SerializeField] private float delayBetweenBurst = 0.1f;
        [SerializeField] private float minDelay = 1;
        [SerializeField] private float maxDelay = 2;

        private IEnumerator Start()
        {
            // enabled is only checked between cycles, so a cycle already under way finishes its
            // bursts.
            while (enabled)
            {
                float t = Random.Range(minDelay, maxDelay);
                yield return new WaitForSeconds(t);
                // Integer Random.Range excludes its upper bound, so the +1 makes maxBursts
                // reachable: with 1 and 3 the count is 1, 2 or 3.
                int remainingBursts = Random.Range(minBursts, maxBursts + 1);
                while (remainingBursts > 0)
                {
                    SparklerManager.Emit(sparklerAgent, transform);
                    PlayFMODAt(fmodEvent);
                    yield return new WaitForSeconds(delayBetweenBurst);
                    remainingBursts--;
                }
            }
        }
    }
}
