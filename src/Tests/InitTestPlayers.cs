/*
 * In Awake, sets up single-player players and enables fast animation, before any scene object's
 * Start runs.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Strategy.Tests
{
    public class InitTestPlayers : MonoBehaviour
    {
        private void Awake()
        {
            Player.InitSinglePlayer();
            DebugTogglesUI.fastAnim = true;
        }
    }
}
