// Stand-in for Unity's AudioClip and AudioSource (not the real engine): no sound; records what plays and for how long.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public AudioClip() { }
        /// <summary>
        /// Unity's AudioClip has no public constructor taking a name and length; clips come from
        /// assets or AudioClip.Create.
        /// </summary>
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
        public float length { get; private set; }
    }

    /// <summary>One started sound, for tests and the host.</summary>
    internal sealed record AudioPlay(AudioSource Source, AudioClip Clip, float Volume, bool Loop, bool Mute, bool OneShot);

    public sealed class AudioSource : Behaviour
    {
        /// <summary>Every Play and PlayOneShot, in order (the host or a test clears it).</summary>
        internal static readonly List<AudioPlay> Played = new List<AudioPlay>();

        public AudioClip clip;
        /// <summary>
        /// These are plain fields with no clamping, whereas Unity's volume property keeps its value
        /// between 0 and 1.
        /// </summary>
        public float volume = 1f, pitch = 1f;
        public bool loop, mute;

        // Audio runs on its own clock: unscaled time.
        [NonSerialized] bool m_Playing;
        [NonSerialized] float m_End, m_Left = -1f, m_OneShotEnd;

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled) return false;
                float now = Time.unscaledTime;
                return now < m_OneShotEnd || m_Playing && clip != null && (loop || now < m_End);
            }
        }

        float Seconds(AudioClip c) { return pitch == 0f ? float.PositiveInfinity : c.length / Mathf.Abs(pitch); }

        bool CanPlay()
        {
            if (isActiveAndEnabled) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        public void Play()
        {
            if (!CanPlay()) return;
            m_Playing = true; m_Left = -1f;
            if (clip == null) return;
            m_End = Time.unscaledTime + Seconds(clip);
            Played.Add(new AudioPlay(this, clip, volume, loop, mute, false));
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !CanPlay()) return;
            m_OneShotEnd = Math.Max(m_OneShotEnd, Time.unscaledTime + Seconds(clip));
            Played.Add(new AudioPlay(this, clip, volume * volumeScale, false, mute, true));
        }

        public void Stop() { m_Playing = false; m_Left = -1f; m_OneShotEnd = 0f; }

        public void Pause()
        {
            if (!isPlaying) return;
            m_Left = m_End - Time.unscaledTime;
            m_Playing = false; m_OneShotEnd = 0f;
        }

        public void UnPause()
        {
            if (m_Left < 0f) return;
            m_End = Time.unscaledTime + m_Left;
            m_Playing = true; m_Left = -1f;
        }
    }
}
