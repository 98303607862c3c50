/*
 * Per-hex debug overlay: a text mesh for labels or a path-cost breakdown, a coloured hex renderer,
 * and an arrow pointing to the hex a path came from. Start finds these children and hides them
 * all. The fields are only assigned there.
 */
using UnityEngine;

namespace Strategy
{
    public class HexDebug : MonoBehaviour
    {
        private TextMesh tm;
        private Renderer ren;
        private Transform arrow;

        private void Start()
        {
            tm = GetComponentInChildren<TextMesh>();
            arrow = transform.Find("DebugArrow");
            // Called before ren is found, since it only uses tm and arrow.
            UnsetCost();
            ren = transform.Find("DebugHex").GetComponent<Renderer>();
            SetColor(Color.clear);
        }

        internal void Log(string text)
        {
            // An empty string hides the label instead of showing blank text.
            if (text == string.Empty)
            {
                tm.gameObject.SetActive(false);
                return;
            }
			
            tm.gameObject.SetActive(true);
            tm.text = text;
        }

        internal void SetColor(Color col)
        {
            // Color.clear acts as the "hide" value.
            if (col == Color.clear)
            {
                ren.gameObject.SetActive(false);
                return;
            }
			
            ren.gameObject.SetActive(true);
            ren.material.color = col;
        }

        internal void SetCost(float cost, float priority, Transform cameFrom = null)
        {
            tm.gameObject.SetActive(true);
            // Cost 12 with priority 3.46 shows "12", "+ 3.5" and "= 15.5" on three lines. The cost
            // is rounded to a whole number, but the sum uses the unrounded cost.
            tm.text = $"{cost:0}\n" +
                      $"+ {priority:0.0}\n" +
                      $"= {cost + priority:0.0}";
            if (cameFrom)
            {
                arrow.gameObject.SetActive(true);
                // Turns the arrow to face the previous hex on the path.
                arrow.LookAt(cameFrom);
            }
            else
                arrow.gameObject.SetActive(false);
        }

        internal void UnsetCost()
        {
            tm.gameObject.SetActive(false);
            arrow.gameObject.SetActive(false);
        }
    }
}
