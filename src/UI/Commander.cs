/*
 * Plays a commander's emote. It turns on the portrait camera and shows a speech bubble holding one
 * of the stat block's lines for that emote. The bubble fades and stretches in, holds, then fades
 * and collapses out. The `playing` flag blocks overlapping sequences and stays set through a
 * cooldown after the fade. The emote id picks both the animator state name here and the text list
 * from `CommanderStats.emoteTexts`, so the two orders have to match.
 */
using System.Collections;

namespace Strategy.UI {
	using UnityEngine;
    using UnityEngine.UI;

    public class Commander : SuperBehaviour {
        [SerializeField] internal CommanderStats stats;
        [SerializeField] private CanvasGroup cg;
        [SerializeField] private Image speechBubble;
        [SerializeField] private Text text;

        /// <summary>
        /// Portrait camera found among the children; it renders only while an emote or tutorial
        /// pose runs.
        /// </summary>
        private Camera cam;

        internal bool playing { get; private set; }

        /// <summary>
        /// Full bubble scale taken from the prefab. The collapsed scale copies it with x set to
        /// zero, so the bubble squeezes horizontally and keeps its height.
        /// </summary>
        private Vector3 scaleOn;
        private Vector3 scaleOff;
        
        void Awake() {
            cam = GetComponentInChildren<Camera>();
            cam.enabled = false;

            Instantiate(stats.artPrefab, transform, false);
            scaleOn = speechBubble.transform.localScale;
            scaleOff = scaleOn;
            scaleOff.x = 0f;

            cg.alpha = 0f;
            speechBubble.transform.localScale = scaleOff;
        }

        internal void Play(int id) {
            // `StartCoroutine` runs `DoPlay` up to its first yield at once, so `playing` is
            // already true when this returns and a second call in the same frame is ignored.
            if (playing) return;
            StartCoroutine(DoPlay(id));
        }

	    /// <summary>
	    /// Animator state names indexed by emote id 0 to 5, in the same order as
	    /// `CommanderStats.emoteTexts`.
	    /// </summary>
	    private static readonly string[] emotes = new[] {
	        "Oops", "Wow", "Greetings", "WellPlayed", "Thanks", "Threat"
	    };

        private IEnumerator DoPlay(int id) {
            playing = true;
            anim.Play(emotes[id]);
            cam.enabled = true;

            cg.alpha = 0f;
            speechBubble.transform.localScale = scaleOff;

            yield return new WaitForSeconds(0.15f);

            // The int overload of `Random.Range` excludes its upper bound, so any line in the list
            // can be picked.
            text.text = stats.emoteTexts[id][Random.Range(0, stats.emoteTexts[id].Length)];

            // `t` rises by twice the frame time, so the fade-in takes about half a second. Scale
            // lerps from its current value toward `scaleOn` by a growing `t`, which eases it in
            // faster than a straight line.
            var t = 0f;
            while (t < 1f) {
                cg.alpha = t;
                speechBubble.transform.localScale = Vector3.Lerp(speechBubble.transform.localScale, scaleOn, t);
                t += Time.deltaTime * 2f;
                yield return null;
            }
            // The loop exits with `t` at or past 1 before it applies that value, so the final
            // alpha and scale are set here.
            cg.alpha = 1f;
            speechBubble.transform.localScale = scaleOn;

            yield return new WaitForSeconds(3.9f);

            t = 1f;
            while (t > 0f) {
                cg.alpha = t;
                speechBubble.transform.localScale = Vector3.Lerp(scaleOff, speechBubble.transform.localScale, t);
                t -= Time.deltaTime * 2f;
                yield return null;
            }
            cg.alpha = 0f;
            cam.enabled = false;
            speechBubble.transform.localScale = scaleOff;

            // Cooldown before `playing` clears. The whole sequence lasts about 0.15 + 0.5 + 3.9 +
            // 0.5 + 1 ≈ 6 seconds.
            yield return new WaitForSeconds(1f);
            playing = false;
        }

        internal void TutPose() {
        }

        /// <summary>
        /// Static, so it is shared by every commander. `DoTutPose` waits until it becomes true and
        /// then resets it to false.
        /// </summary>
        internal static bool tutorialCallback = false;

        /// <summary>
        /// Tutorial pose: fades the panel in with no bubble and holds the pose until
        /// `tutorialCallback` is set. It then triggers the end animation and fades out after 0.6
        /// seconds.
        /// </summary>
        private IEnumerator DoTutPose() {
            playing = true;
            anim.SetTrigger("TutStart");
            cam.enabled = true;

            cg.alpha = 0f;
            speechBubble.transform.localScale = scaleOff;
            
            var t = 0f;
            while (t < 1f) {
                cg.alpha = t;
                t += Time.deltaTime * 2f;
                yield return null;
            }
            cg.alpha = 1f;
            
            while (!tutorialCallback) yield return null;
            tutorialCallback = false;
            anim.SetTrigger("TutEnd");
            anim.ResetTrigger("TutStart");

            yield return new WaitForSeconds(0.6f);

            t = 1f;
            while (t > 0f) {
                cg.alpha = t;
                t -= Time.deltaTime * 2f;
                yield return null;
            }
            cg.alpha = 0f;
            cam.enabled = false;

            yield return null;
            anim.ResetTrigger("TutStart");
            playing = false;
        }
    }
}
