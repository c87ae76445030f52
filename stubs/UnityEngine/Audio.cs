// Stand-in for Unity's audio (AudioClip, AudioSource, AudioListener): nothing is heard; a source knows its clip, its settings and whether it plays (until Stop/Pause, or until a clip of known length has run out).
using System;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

    public sealed class AudioClip : Object
    {
        internal AudioClip() { }

        // 0 when unknown (a blank placeholder clip): a source then plays it until stopped.
        public float length { get; set; }
        public int samples { get { return (int)(length * frequency); } }
        public int channels { get; set; } = 2;
        public int frequency { get; set; } = 44100;
        public bool isReadyToPlay { get { return true; } }
        public bool LoadAudioData() { return true; }
        public bool UnloadAudioData() { return true; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            var c = new AudioClip();
            c.name = name;
            c.channels = channels;
            c.frequency = frequency;
            c.length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
            return c;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        private bool m_Playing;
        private bool m_Paused;
        private float m_StartRealtime;   // Time.realtimeSinceStartup when playback (re)started
        private float m_StartOffset;     // clip position at that moment
        private float m_OneShotEnd = -1f;
        private float m_Volume = 1f;
        private float m_Pitch = 1f;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public float spatialBlend { get; set; }
        public float panStereo { get; set; }
        public int priority { get; set; } = 128;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public bool bypassEffects { get; set; }

        private float Elapsed { get { return (Time.realtimeSinceStartup - m_StartRealtime) * Math.Abs(m_Pitch); } }

        private bool ClipRunning
        {
            get
            {
                if (!m_Playing) return false;
                if (m_Paused || loop || clip == null || clip.length <= 0f) return true;
                return m_StartOffset + Elapsed < clip.length;
            }
        }

        public bool isPlaying
        {
            get
            {
                if (m_Paused) return false;
                if (ClipRunning) return true;
                return m_OneShotEnd >= 0f && Time.realtimeSinceStartup < m_OneShotEnd;
            }
        }

        public float time
        {
            get
            {
                if (!m_Playing) return 0f;
                float t = m_Paused ? m_StartOffset : m_StartOffset + Elapsed;
                if (clip != null && clip.length > 0f) t = loop ? t % clip.length : Math.Min(t, clip.length);
                return t;
            }
            set
            {
                m_StartOffset = Math.Max(0f, value);
                m_StartRealtime = Time.realtimeSinceStartup;
            }
        }

        public void Play()
        {
            m_Playing = true;
            m_Paused = false;
            m_StartOffset = 0f;
            m_StartRealtime = Time.realtimeSinceStartup;
        }
        /// <summary>
        /// The delay is ignored and playback starts at once here; PlayScheduled below ignores its
        /// time the same way. In Unity, both start playback later.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); m_StartOffset = -delay; }
        public void PlayScheduled(double time) { Play(); }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_StartOffset = 0f;
            m_OneShotEnd = -1f;
        }

        public void Pause()
        {
            if (!m_Playing || m_Paused) return;
            m_StartOffset += Elapsed;
            m_Paused = true;
        }

        public void UnPause()
        {
            if (!m_Paused) return;
            m_Paused = false;
            m_StartRealtime = Time.realtimeSinceStartup;
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            float end = Time.realtimeSinceStartup + (clip.length > 0f ? clip.length / Math.Max(0.01f, Math.Abs(m_Pitch)) : 0f);
            if (end > m_OneShotEnd) m_OneShotEnd = end;
        }

        /// <summary>
        /// Both overloads are empty here: no sound starts and nothing is created. Unity makes a
        /// temporary object with an AudioSource that plays the clip at the position and is
        /// destroyed when the clip ends.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public sealed class AudioListener : Behaviour
    {
        private static float s_Volume = 1f;
        public static float volume { get { return s_Volume; } set { s_Volume = Mathf.Clamp01(value); } }
        public static bool pause { get; set; }
    }
}
