/*
 * 0.1 s after Start, orders unit to move to destination. The callback asserts true when
 * assertCallback is set, which confirms the move reported completion.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Strategy.Tests
{
    public class TestUnitMoveOrder : MonoBehaviour
    {
        [SerializeField] private Unit unit;
        [SerializeField] private Hex destination;
        [SerializeField] private bool assertCallback;

        private void Start()
        {
            // The delay lets every Start in the scene finish before the order is given.
            Invoke(nameof(MoveOrder), 0.1F);
        }

        private void MoveOrder()
        {
            unit.MoveOrder(destination, Callback);
        }

        private void Callback()
        {
            if (assertCallback)
                IntegrationTest.Assert(true);
        }
    }
}
