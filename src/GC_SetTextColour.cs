/*
 * Writes the computed targetCol to this object's Text at Start or on Activate, after the base call
 * fills it; with no Text nothing changes.
 */
using SolriVia;
using UnityEngine;

namespace Strategy
{
    public class GC_SetTextColour : GlobalColorEnum
    {
        // Use this for initialization
        void Start()
        {
            Activate();
        }

        public override void Activate()
        {
            base.Activate();

            if (GetComponent<UnityEngine.UI.Text>())
                GetComponent<UnityEngine.UI.Text>().color = targetCol;
        }
    }
}
