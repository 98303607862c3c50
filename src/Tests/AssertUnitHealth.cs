/*
 * Each frame, checks that every unit's currentHp lies within the inclusive range at the same index
 * in healthRanges, and passes once all do. healthRanges needs at least as many entries as units.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Strategy.Tests
{
    public class AssertUnitHealth : MonoBehaviour
    {
        [SerializeField] private Unit[] units;
        [SerializeField] private MinMaxRange[] healthRanges;

        private void Update()
        {
            var pass = true;
			
            for (var i = 0; i < units.Length; i++)
            {
                if (units[i].currentHp < healthRanges[i].rangeStart ||
                    units[i].currentHp > healthRanges[i].rangeEnd)
                    pass = false;
            }

            if (pass)
                IntegrationTest.Pass();
        }
    }
}
