/*
 * In Awake, sets up zero players and enables fast animation, so the game begins without human
 * players.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Strategy.Tests
{
    public class TestBeginAIGame : MonoBehaviour
    {
        private void Awake()
        {
            Player.InitZeroPlayer();
            DebugTogglesUI.fastAnim = true;
        }
    }
}
