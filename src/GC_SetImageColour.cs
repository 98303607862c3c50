/*
 * Writes the computed targetCol to this object's Image at Start or on Activate, after the base
 * call fills it; with no Image nothing changes.
 */
using SolriVia;
using UnityEngine;

namespace Strategy
{
    public class GC_SetImageColour : GlobalColorEnum
    {
        // Use this for initialization
        void Start()
        {
            Activate();
        }

        public override void Activate()
        {
            base.Activate();

            if (GetComponent<UnityEngine.UI.Image>())
                GetComponent<UnityEngine.UI.Image>().color = targetCol;
        }
    }
}
