/*
 * Starts looping a clip chosen from the assigned soundScheme when the object starts, using the
 * object's AudioSource or adding a 3D one if there is none. Playback volume is the global sound
 * volume times the chosen item's volume. It is reapplied whenever the options raise
 * soundVolumeChanged, until the object is destroyed.
 */
using UnityEngine;

namespace RunicRampage.Sound {
    /// <summary>
    /// Plays audio continuously after starting.
    /// Supported components:
    /// - AudioSource
    /// </summary>
    public class SceneAudioLoop : MonoBehaviour
    {
        public SoundScheme soundScheme;

        private AudioSource audioSource;
        private SoundItem soundItem;

        private void Start()
        {
            audioSource = GetComponent<AudioSource>();
            if (audioSource == null) {
                CreateAudioSource();
            }

            InitAudioSource();

            // Subscribing keeps the volume in step with later option changes; OnDestroy removes
            // the handler.
            Main.Options.soundVolumeChanged += SoundVolumeChanged;
        }

        private void OnDestroy()
        {
            // Skips the unsubscribe when Options is already null.
            if (Main.Options != null) {
                Main.Options.soundVolumeChanged -= SoundVolumeChanged;
            }
        }

        /// <summary>
        /// Stop the sound.
        /// </summary>
        public void Stop()
        {
            audioSource.Stop();
        }

        private void SoundVolumeChanged()
        {
            ApplyVolume();
        }

        private void InitAudioSource()
        {
            if (audioSource == null) {
                return;
            }

            // soundScheme must be assigned in the inspector before Start.
            soundItem = soundScheme.Get();
            audioSource.clip = soundItem.Clip;
            audioSource.loop = true;
            audioSource.Play();

            ApplyVolume();
        }

        private void ApplyVolume()
        {
            float volume = Main.SoundManager.SoundVolume;
            if (soundItem != null) {
                // For example, a global volume of 0.8 and an item volume of 0.5 give 0.4.
                volume *= soundItem.Volume;
            }

            if (audioSource != null) {
                audioSource.volume = volume;
            }
        }

        private void CreateAudioSource()
        {
            audioSource = gameObject.AddComponent<AudioSource>();
            // With linear rolloff the sound is at full volume within 10 units and fades to silence
            // at 15.
            audioSource.spatialBlend = 1.0f; // 3D sound
            audioSource.rolloffMode = AudioRolloffMode.Linear;
            audioSource.minDistance = 10.0f;
            audioSource.maxDistance = 15.0f;
        }
    }
}
