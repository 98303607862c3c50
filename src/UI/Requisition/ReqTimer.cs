/*
 * Countdown that runs only when not in offline mode; at the end it starts auto-requisition for the
 * local player. Each tick shows m:ss, pops the text to 1.1 scale and eases it back over roughly a
 * second.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Strategy.UI.Requisition
{
    public class ReqTimer : UGUIBehaviour
    {
        [SerializeField] int startValue = 70;

        void Start()
        {
            if (PhotonNetwork.offlineMode)
            {
                gameObject.SetActive(false);
                return;
            }

            StartCoroutine(Tick());
        }
        IEnumerator Tick()
        {	
            // The loop also shows 0, so a startValue of 70 gives 71 ticks, starting at 1:10; 65
            // shows as 1:05.
            int timeLeft = startValue;
            while(timeLeft >= 0)
            {	
                text.text = string.Format("{0:0}:{1:00}", timeLeft/60, timeLeft%60);
                scale = Vector3.one*1.1f;

                // Red is applied again on each tick from 20 down, and the inner loop fades it back
                // toward white, so low values flash red.
                if(timeLeft < 21)
                    text.color = Color.red;

                float t = 0;
                while(t < 1)
                {
                    scale = Vector3.Lerp(scale, Vector3.one, t);
                    text.color = Color.Lerp(text.color, Color.white, t);

                    t += Time.deltaTime;
                    yield return null;
                }

                yield return null;

                timeLeft--;
            }

            ReqMenuManager.BeginAutoRequisition(Player.localPlayer);
        }
    }
}
