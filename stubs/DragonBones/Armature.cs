// Stand-in for the DragonBones Unity runtime: Armature, the built skeleton (no bones or slots; the art is not shipped).
namespace DragonBones
{
    public class Armature : IAnimatable
    {
        internal readonly UnityArmatureComponent _proxy;
        internal readonly int _proxyId;
        private readonly Animation _animation;
        private WorldClock _clock;

        /// <summary>
        /// Mirrors the armature horizontally; nothing is drawn, so it is only kept.
        /// </summary>
        public bool flipX;

        internal Armature(UnityArmatureComponent proxy, string name)
        {
            _proxy = proxy;
            _proxyId = proxy.GetInstanceID();
            this.name = name;
            _animation = new Animation(this);
        }

        /// <summary>
        /// The armature name in the data (the name it was built with).
        /// </summary>
        public string name { get; private set; }

        public Animation animation
        {
            get { return _animation; }
        }

        internal UnityArmatureComponent proxy
        {
            get { return _proxy; }
        }

        public WorldClock clock
        {
            get { return _clock; }
            set
            {
                if (_clock == value)
                {
                    return;
                }
                if (_clock != null)
                {
                    _clock.Remove(this);
                }
                _clock = value;
                if (_clock != null)
                {
                    _clock.Add(this);
                }
            }
        }

        public void AdvanceTime(float passedTime)
        {
            // A destroyed component's armature leaves the clock.
            if (_proxy == null)
            {
                clock = null;
                return;
            }
            _animation.AdvanceTime(passedTime);
        }
    }
}
