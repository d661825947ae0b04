// Stand-in for the Unity engine: AudioClip and AudioSource. No sound; playback is timed with scaled Time.time.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // Placeholder clips made by Resources last one second.
        private float m_Length = 1f;

        private AudioClip()
        {
        }

        public float length => m_Length;

        /// <summary>Stand-in only: a clip of the given length in seconds.</summary>
        public static AudioClip Create(string name, float length)
        {
            return new AudioClip { name = name, m_Length = length };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        private AudioClip m_Clip;
        private float m_Volume = 1f;
        private bool m_Loop;
        private bool m_Playing;
        private float m_StartTime;

        // Assigning another clip stops playback, as in Unity.
        public AudioClip clip
        {
            get => m_Clip;
            set
            {
                if (!ReferenceEquals(m_Clip, value))
                {
                    m_Playing = false;
                }
                m_Clip = value;
            }
        }

        public float volume
        {
            get => m_Volume;
            set => m_Volume = Math.Clamp(value, 0f, 1f);
        }

        public bool loop
        {
            get => m_Loop;
            set => m_Loop = value;
        }

        /// <summary>True from Play until the clip's length of scaled time has passed (for ever when looping), or until
        /// Stop, or until the source is disabled or its object deactivated (which stops it, as in Unity).</summary>
        public bool isPlaying
        {
            get
            {
                if (!m_Playing)
                {
                    return false;
                }
                if (m_Destroyed || !m_Enabled || m_GameObject == null || !m_GameObject.IsLive || Object.IsNull(m_Clip)
                    || (!m_Loop && Time.time - m_StartTime >= m_Clip.length))
                {
                    m_Playing = false;
                }
                return m_Playing;
            }
        }

        // Starts the clip from the beginning; does nothing without a clip or on a disabled source.
        public void Play()
        {
            if (Object.IsNull(m_Clip))
            {
                return;
            }
            if (!m_Enabled || m_GameObject == null || !m_GameObject.IsLive)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            m_Playing = true;
            m_StartTime = Time.time;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }
}
