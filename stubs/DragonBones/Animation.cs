// Stand-in for the DragonBones Unity runtime: Animation and AnimationState, played for a placeholder length (the armature data is not shipped).
namespace DragonBones
{
    /// <summary>
    /// Plays one animation state at a time (no fading or layers). Each animation lasts
    /// UnityArmatureComponent.placeholderDuration seconds; frames are counted at
    /// UnityArmatureComponent.placeholderFrameRate. COMPLETE is sent when the plays end.
    /// </summary>
    public class Animation
    {
        private readonly Armature _armature;
        private AnimationState _lastAnimationState;

        public float timeScale = 1f;

        internal Animation(Armature armature)
        {
            _armature = armature;
        }

        /// <summary>
        /// Empty when nothing was played since the last Reset.
        /// </summary>
        public string lastAnimationName
        {
            get { return _lastAnimationState != null ? _lastAnimationState.name : ""; }
        }

        /// <summary>
        /// playTimes 0 loops forever and n &gt; 0 plays n times. -1 means "the data's default";
        /// with no data it is taken as loop forever: the game passes -1 (or nothing) for its idle
        /// and background clips (CatIdle "sleepy", RoleUnit "gay"/"sleep", RadioUnit loops, TV,
        /// StoryStage "any other clip loops forever", AchievementUnit "_2" waiting for a tap) and
        /// never waits for their COMPLETE; everything it waits on is played with an explicit 1.
        /// A null or empty name resumes the last state.
        /// </summary>
        public AnimationState Play(string animationName = null, int playTimes = -1)
        {
            if (string.IsNullOrEmpty(animationName))
            {
                if (_lastAnimationState != null)
                {
                    _lastAnimationState.Play();
                }
                return _lastAnimationState;
            }
            return Start(animationName, 0f, playTimes, true);
        }

        /// <summary>
        /// Same as Play: there is no blending, so the fade time, layer and group change nothing.
        /// </summary>
        public AnimationState FadeIn(string animationName, float fadeInTime = -1f, int playTimes = -1, int layer = 0, string group = null, AnimationFadeOutMode fadeOutMode = AnimationFadeOutMode.SameLayerAndGroup)
        {
            return Play(animationName, playTimes);
        }

        public AnimationState GotoAndPlayByTime(string animationName, float time = 0f, int playTimes = -1)
        {
            return Start(animationName, time, playTimes, true);
        }

        public AnimationState GotoAndPlayByFrame(string animationName, uint frame = 0, int playTimes = -1)
        {
            return Start(animationName, (float)frame / UnityArmatureComponent.placeholderFrameRate, playTimes, true);
        }

        /// <summary>
        /// Shows that frame and stops there (isPlaying false until the state's Play()).
        /// </summary>
        public AnimationState GotoAndStopByFrame(string animationName, uint frame = 0)
        {
            return Start(animationName, (float)frame / UnityArmatureComponent.placeholderFrameRate, 1, false);
        }

        /// <summary>
        /// The state of that animation if it is the one playing or last played, else null.
        /// </summary>
        public AnimationState GetState(string animationName, int layer = -1)
        {
            if (_lastAnimationState != null && _lastAnimationState.name == animationName)
            {
                return _lastAnimationState;
            }
            return null;
        }

        /// <summary>
        /// Stops and forgets every state; lastAnimationName becomes empty.
        /// </summary>
        public void Reset()
        {
            _lastAnimationState = null;
        }

        private AnimationState Start(string animationName, float time, int playTimes, bool play)
        {
            var duration = UnityArmatureComponent.placeholderDuration;
            if (time > duration)
            {
                time = duration;
            }
            _lastAnimationState = new AnimationState(this, animationName, duration, playTimes < 0 ? 0 : playTimes, time, play);
            return _lastAnimationState;
        }

        /// <summary>
        /// Only the current state gets time; the one it replaces stops where it was.
        /// </summary>
        internal bool IsCurrent(AnimationState state)
        {
            return _lastAnimationState == state;
        }

        internal void MakeCurrent(AnimationState state)
        {
            _lastAnimationState = state;
        }

        internal void AdvanceTime(float passedTime)
        {
            var state = _lastAnimationState;
            if (state == null || !state.AdvanceTime(passedTime * timeScale))
            {
                return;
            }
            var proxy = _armature.proxy;
            if (proxy != null)
            {
                proxy.DispatchDBEvent(EventObject.COMPLETE, new EventObject
                {
                    armature = _armature,
                    animationState = state
                });
            }
        }
    }

    /// <summary>
    /// One playing of an animation. currentTime is the time within the current play, in
    /// seconds; a negative timeScale plays backwards from the end.
    /// </summary>
    public class AnimationState
    {
        private readonly Animation _owner;
        private readonly string _name;
        private readonly float _duration;
        // Played time across plays; negative when playing backwards.
        private float _time;
        private bool _playing;
        private bool _completed;

        /// <summary>
        /// 0 loops forever.
        /// </summary>
        public int playTimes;
        public float timeScale = 1f;

        internal AnimationState(Animation owner, string name, float duration, int playTimes, float time, bool play)
        {
            _owner = owner;
            _name = name;
            _duration = duration;
            this.playTimes = playTimes;
            _time = time;
            _playing = play;
        }

        public string name
        {
            get { return _name; }
        }

        /// <summary>
        /// False once stopped, completed, or replaced by another animation (or Reset).
        /// </summary>
        public bool isPlaying
        {
            get { return _playing && !_completed && _owner.IsCurrent(this); }
        }

        public float currentTime
        {
            get
            {
                if (_duration <= 0f)
                {
                    return 0f;
                }
                if (_completed)
                {
                    return _time < 0f ? 0f : _duration;
                }
                if (_time >= 0f)
                {
                    return _time % _duration;
                }
                var back = (-_time) % _duration;
                return back == 0f ? 0f : _duration - back;
            }
            set
            {
                // Moves within the current play, keeping the plays already done.
                var done = _duration > 0f ? (int)(System.Math.Abs(_time) / _duration) : 0;
                if (playTimes > 0 && done > playTimes - 1)
                {
                    done = playTimes - 1;
                }
                if (value < 0f)
                {
                    value = 0f;
                }
                else if (value > _duration)
                {
                    value = _duration;
                }
                _time = done * _duration + value;
                _completed = playTimes > 0 && _time >= playTimes * _duration;
            }
        }

        /// <summary>
        /// Resumes this state; a state that was replaced becomes the current one of its
        /// armature again.
        /// </summary>
        public void Play()
        {
            _playing = true;
            if (!_owner.IsCurrent(this))
            {
                _owner.MakeCurrent(this);
            }
        }

        /// <summary>
        /// Returns true when this advance ends the last play.
        /// </summary>
        internal bool AdvanceTime(float passedTime)
        {
            if (!_playing || _completed)
            {
                return false;
            }
            _time += passedTime * timeScale;
            if (playTimes > 0)
            {
                var total = playTimes * _duration;
                if (_time >= total)
                {
                    _time = total;
                    _completed = true;
                }
                else if (_time <= -total)
                {
                    _time = -total;
                    _completed = true;
                }
            }
            return _completed;
        }
    }
}
