/*
 * Hides its text label on Awake; the nested Version type holds a single latest number.
 */
using UnityEngine;

namespace Strategy.UI
{
    public class CheckNewVersion : UGUIBehaviour
    {
        private void Awake()
        {
            text.enabled = false;
        }

        private class Version
        {
            public int latest;
        }
    }
}
