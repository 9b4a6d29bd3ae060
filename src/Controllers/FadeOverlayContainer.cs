/*
 * Fades a CanvasGroup over fadeTime seconds, from alpha 0 to 1 or from 1 to 0, using coroutines
 * that step once per frame. Fading in ends at full opacity, while fading out ends by deactivating
 * the object.
 */
using System.Collections;
using UnityEngine;

namespace Taps.Controllers
{
    /// <summary>
    /// Animation for fading the fade overlay
    /// </summary>
    public class FadeOverlayContainer : MonoBehaviour
    {
        public float fadeTime;

        public void BeginFadeIn()
        {
            StartCoroutine(FadeIn(this.fadeTime));
        }

        public void BeginFadeOut()
        {
            StartCoroutine(FadeOut(this.fadeTime));
        }

        private IEnumerator FadeIn(float time)
        {
            var elapsedTime = 0f;

            while (elapsedTime < time)
            {
                // Alpha follows the elapsed fraction: with a time of 0.5 and 0.25 seconds elapsed,
                // alpha is 0.5.
                this.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0f, 1f, (elapsedTime / time));

                // Update elapsedTime before the yield return call
                elapsedTime += Time.deltaTime;

                yield return new WaitForEndOfFrame();
            }

            // The last frame of the loop can stop short of 1, so alpha is set to 1 here; with a
            // time of 0 the loop is skipped and this runs at once.
            this.GetComponent<CanvasGroup>().alpha = 1;
        }

        private IEnumerator FadeOut(float time)
        {
            var elapsedTime = 0f;

            while (elapsedTime < time)
            {
                this.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(1f, 0f, (elapsedTime / time));

                // Update elapsedTime before the yield return call
                elapsedTime += Time.deltaTime;

                yield return new WaitForEndOfFrame();
            }

            // Deactivating the object ends the fade-out in place of setting the alpha to 0.
            this.gameObject.SetActive(false);
        }
    }
}
