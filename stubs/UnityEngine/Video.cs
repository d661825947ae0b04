// Stand-in for the Unity engine: UnityEngine.Video (VideoClip, VideoPlayer). No picture; preparation and the end of a clip follow scaled time.
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        // Placeholder clips from Resources have length 0.
        public double length => 0d;
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;

        private VideoClip m_Clip;
        private Texture m_Texture;
        private bool m_Playing;
        private bool m_Prepared;
        private int m_PlayFrame;
        private float m_Elapsed;
        private float m_LastTickTime;

        public VideoClip clip
        {
            get => m_Clip;
            set
            {
                if (ReferenceEquals(m_Clip, value))
                {
                    return;
                }
                m_Clip = value;
                m_Prepared = false;
                m_Texture = null;
                m_Playing = false;
                m_Elapsed = 0f;
            }
        }

        // Set once the clip is prepared.
        public Texture texture => m_Texture;

        private bool Running => !m_Destroyed && m_Enabled && m_GameObject != null && m_GameObject.IsLive;

        // Preparation ends on the next frame (prepareCompleted), then the clip runs for its length in scaled time
        // (loopPointReached, and playback stops).
        public void Play()
        {
            if (m_Clip == null)
            {
                return;
            }
            if (!m_Playing)
            {
                m_Playing = true;
                m_PlayFrame = Time.frameCount;
                m_LastTickTime = Time.time;
            }
            StartTicking();
        }

        public void Stop()
        {
            m_Playing = false;
            m_Prepared = false;
            m_Elapsed = 0f;
        }

        // Called once per frame while playing; false when the player should leave the tick list.
        private bool Tick()
        {
            if (!m_Playing)
            {
                return false;
            }
            if (!Running)
            {
                // Unity stops a player whose object is deactivated or which is disabled.
                Stop();
                return false;
            }
            if (Time.frameCount <= m_PlayFrame)
            {
                return true;
            }
            if (!m_Prepared)
            {
                m_Prepared = true;
                m_Texture = new Texture { name = m_Clip.name };
                m_LastTickTime = Time.time;
                Raise(prepareCompleted);
                if (!m_Playing)
                {
                    return false;
                }
            }
            m_Elapsed += Time.time - m_LastTickTime;
            m_LastTickTime = Time.time;
            if (m_Elapsed + 1e-4f >= m_Clip.length)
            {
                m_Playing = false;
                m_Elapsed = 0f;
                Raise(loopPointReached);
                return m_Playing;
            }
            return true;
        }

        // Players being driven; kept outside the instances so Instantiate copies never share a tick chain.
        private static readonly HashSet<VideoPlayer> s_Ticking = new HashSet<VideoPlayer>();

        // Ticks the player once per frame through the engine's frame-loop SynchronizationContext
        // (its posted callbacks run at the end of every Engine.Frame).
        private void StartTicking()
        {
            s_Ticking.RemoveWhere(p => p.m_Destroyed);
            if (s_Ticking.Add(this))
            {
                PostTick();
            }
        }

        private void PostTick()
        {
            SynchronizationContext ctx = SynchronizationContext.Current;
            if (ctx == null)
            {
                s_Ticking.Remove(this);
                return;
            }
            ctx.Post(_ =>
            {
                if (Tick())
                {
                    PostTick();
                }
                else
                {
                    s_Ticking.Remove(this);
                }
            }, null);
        }

        // A handler's exception is logged, as Unity does.
        private void Raise(EventHandler handler)
        {
            try
            {
                handler?.Invoke(this);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
