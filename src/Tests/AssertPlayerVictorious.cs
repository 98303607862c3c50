/*
 * Polls every frame and passes the integration test once the player at index playerId is
 * victorious. It never fails on its own.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Strategy.Tests
{
    public class AssertPlayerVictorious : MonoBehaviour
    {
        [SerializeField] private int playerId;

        private void Update()
        {
            if (Player.players[playerId].victorious)
                IntegrationTest.Pass();
        }
    }
}
