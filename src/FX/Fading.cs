/*
 * Draws a full-screen texture tinted with fadeColor, moving its alpha toward 0 or 1 on each GUI
 * call, and fades in again after every scene load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Taps.FX {
    public class Fading : MonoBehaviour {

        public float fadeDuration = 0.5f;
        public Color fadeColor;
        public Texture2D texture;

        private int drawDepth = -1000;
        private float alpha = 1f;
        FadeDirection fadeDir = FadeDirection.FadeIn;

        void Start() {
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        void OnDestroy() {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
            this.BeginFade(FadeDirection.FadeIn);
        }

        /// <summary>
        /// A fade in starts opaque and a fade out starts transparent; the returned duration lets
        /// callers wait for the fade to finish.
        /// </summary>
        public float BeginFade(FadeDirection fadeDirection) {
            if (fadeDirection == FadeDirection.FadeIn) {
                alpha = 1f;
            } else {
                alpha = 0f;
            }
            fadeDir = fadeDirection;

            return fadeDuration;
        }

        void OnGUI() {
            // The step is the direction's integer value times deltaTime over fadeDuration. With
            // 0.5 seconds and a 0.02 delta that is 0.04 per call, and the result is clamped to
            // 0..1. Depth -1000 draws over other GUI.
            alpha += (int)fadeDir * (1f / fadeDuration) * Time.deltaTime;
            alpha = Mathf.Clamp01(alpha);
            GUI.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, alpha);

            GUI.depth = drawDepth;

            GUI.DrawTexture(
                new Rect(0, 0, Screen.width, Screen.height),
                texture);
        }
    }
}
