/*
 * Scales a UI element toward a multiple of its starting scale while the pointer is over it, and
 * back when the pointer leaves. The easing uses unscaled time, so it still animates when the time
 * scale is zero.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Strategy.UI
{
    public class CustomTweeningEffect : UGUIBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private Vector3 originalScale;
        [SerializeField] private Vector3 scaleMultiplier = Vector3.one;

        private void Start()
        {
            // The resting scale is taken once in Start; both tweens use it as their base.
            originalScale = transform.localScale;
        }

        private IEnumerator Scale(Vector3 targetScale)
        {
            while (transform.localScale != targetScale)
            {
                transform.localScale = Vector3.Slerp(transform.localScale, targetScale, Time.unscaledDeltaTime * 10f);
                yield return null;
            }

            yield return null;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Stopping first keeps an enter tween and an exit tween from running together. A
            // non-interactable button does not grow, but it still returns to its resting scale on
            // exit.
            StopAllCoroutines();
            if (!button || button.interactable)
                StartCoroutine(Scale(Vector3.Scale(originalScale, scaleMultiplier)));
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            StopAllCoroutines();
            StartCoroutine(Scale(originalScale));
        }
    }
}
