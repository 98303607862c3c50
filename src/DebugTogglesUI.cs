/*
 * Holds global debug flags as static fields, each flipped by a public method marked UsedImplicitly
 * for UI wiring. The path-cost and vision overlays exclude each other, and toggling fog
 * recalculates team vision at once.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Strategy
{
    public class DebugTogglesUI : MonoBehaviour
    {
        /// <summary>
        /// Grid, fog and turn timer start on; the rest start off.
        /// </summary>
        internal static bool showCoords,
                             showGrid = true,
                             showPathCost,
                             showVision,
                             showFog = true,
                             fastAnim,
                             turnTimer = true;

        [UsedImplicitly] public void ToggleGrid()
        {
            showGrid = !showGrid;
        }

        [UsedImplicitly] public void ToggleCoords()
        {
            showCoords = !showCoords;
        }

        [UsedImplicitly] public void TogglePathCosts()
        {
            showPathCost = !showPathCost;
            // Clearing the other flag ensures at most one cost overlay shows.
            showVision = false;
        }

        [UsedImplicitly] public void ToggleVisionCosts()
        {
            showVision = !showVision;
            showPathCost = false;
        }

        [UsedImplicitly] public void ToggleFogOfWar()
        {
            showFog = !showFog;
            HexGrid.CalculateTeamVision();
        }

        [UsedImplicitly] public void ToggleFastAnim()
        {
            fastAnim = !fastAnim;
        }

        [UsedImplicitly] public void ToggleTurnTimer()
        {
            turnTimer = !turnTimer;
        }
    }
}
