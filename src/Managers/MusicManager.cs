/*
 * Plays the AudioClips in array order, looping back to the first, while the app model's music
 * setting is on, and stops playback when it is turned off.
 */
using UnityEngine;

namespace Taps.Managers
{
    public class MusicManager : MonoBehaviour
    {
        public AudioClip[] audioClips;

        private AppManager appManager;
        private bool isOn;
        private AudioSource audioSrc;
        /// <summary>
        /// Starts at -1 so the first track played is index 0.
        /// </summary>
        private int currentTrackIndex = -1;

        void Awake()
        {
            appManager = GetComponent<AppManager>();
            audioSrc = GetComponent<AudioSource>();
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            if (appManager != null && appManager.App != null)
            {
                if (appManager.App.musicEnabled && !isOn) isOn = true;
                else if (!appManager.App.musicEnabled && isOn) isOn = false;
            }

            if (isOn && !audioSrc.isPlaying)
                PlayNextTrack();
            else if (!isOn && audioSrc.isPlaying)
                audioSrc.Stop();
        }

        void PlayNextTrack()
        {
            currentTrackIndex++;
            // Wraps to the first clip after the last; audioClips needs at least one clip.
            if (currentTrackIndex >= audioClips.Length)
                currentTrackIndex = 0;
            audioSrc.clip = audioClips[currentTrackIndex];
            audioSrc.Play();
        }
    }
}
