/*
 * Each frame, passes the test when every hex in visible is revealed and every hex in invisible is
 * not. A mismatch just waits for a later frame.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Strategy.Tests
{
    public class AssertTerrainVisible : MonoBehaviour
    {
        [SerializeField] private Hex[] visible, invisible;

        private void Update()
        {
            // With both arrays empty, this passes on the first frame.
            var pass = true;
			
            foreach (var h in visible)
            {
                if (!h.revealed)
                    pass = false;
            }

            foreach (var h in invisible)
            {
                if (h.revealed)
                    pass = false;
            }

            if (pass)
                IntegrationTest.Pass();
        }
    }
}
