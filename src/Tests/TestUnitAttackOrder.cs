/*
 * 0.1 s after Start, orders unit to attack target. The callback asserts true when assertCallback
 * is set, which confirms the attack reported completion.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Strategy.Tests
{
    public class TestUnitAttackOrder : MonoBehaviour
    {
        [SerializeField] private Unit unit;
        [SerializeField] private Unit target;
        [SerializeField] private bool assertCallback;

        private void Start()
        {
            // The delay lets every Start in the scene finish before the order is given.
            Invoke(nameof(AttackOrder), 0.1F);
        }

        private void AttackOrder()
        {
            unit.AttackOrder(target, Callback);
        }

        private void Callback()
        {
            if (assertCallback)
                IntegrationTest.Assert(true);
        }
    }
}
