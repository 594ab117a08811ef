// Stand-in for Unity: AudioSource, AudioListener, AudioMixer and AudioMixerGroup, with no sound output.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        [SerializeField] private float m_Volume = 1f;
        public float pitch = 1f;
        [SerializeField] private float m_SpatialBlend;
        public bool loop;
        public bool playOnAwake = true;
        public AudioMixerGroup outputAudioMixerGroup;

        private bool playing;
        private float startTime;

        public float volume { get => m_Volume; set => m_Volume = Math.Clamp(value, 0f, 1f); }
        public float spatialBlend { get => m_SpatialBlend; set => m_SpatialBlend = Math.Clamp(value, 0f, 1f); }

        /// <summary>Plays for the clip's length in unscaled time (forever when looping); disabling stops it.</summary>
        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled) playing = false;
                // The stub ends playback after clip.length seconds of unscaled time whatever the
                // pitch, while Unity's playback length changes with pitch.
                return playing && clip != null && (loop || Time.unscaledTime - startTime < clip.length);
            }
        }

        public void Play()
        {
            if (clip == null || !isActiveAndEnabled) { playing = false; return; }
            playing = true;
            startTime = Time.unscaledTime;
        }

        public void Stop() => playing = false;
    }

    public sealed class AudioListener : Behaviour
    {
        private static float s_Volume = 1f;
        public static float volume { get => s_Volume; set => s_Volume = Math.Clamp(value, 0f, 1f); }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Any name is stored and true is returned, where Unity returns false for a parameter the
        /// mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}
