/*
 * Passes once the unit stands on location's grid cell and has spent exactly movePointsSpent move
 * points. Spent points are stats.moveRange minus the remaining movePoints.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Strategy.Tests
{
    public class AssertUnitLocation : MonoBehaviour
    {
        [SerializeField] private Unit unit;
        [SerializeField] private Hex location;
        /// <summary>
        /// Leaving this at -1 skips the move-point check.
        /// </summary>
        [SerializeField] private int movePointsSpent = -1;

        private void Update()
        {
            var movesSpent = unit.stats.moveRange - unit.movePoints;
            if (unit.gridLoc == location.gridLoc && (movePointsSpent == -1 || movePointsSpent == movesSpent))
                IntegrationTest.Pass();
        }
    }
}
