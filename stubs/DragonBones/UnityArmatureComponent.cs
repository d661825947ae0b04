// Stand-in for the DragonBones Unity runtime: UnityArmatureComponent, the component holding a built armature.
using UnityEngine;

namespace DragonBones
{
    /// <summary>
    /// The armature is made on first use (named armatureName, or the GameObject's name) and added
    /// to WorldClock.clock, which plays it. A copy made by Instantiate gets its own armature and no
    /// listeners, as the runtime rebuilds them in Unity.
    /// </summary>
    public class UnityArmatureComponent : DragonBoneEventDispatcher
    {
        /// <summary>
        /// Stand-in only: length in seconds of every animation (the armature data is not shipped).
        /// </summary>
        public static float placeholderDuration = 1f;

        /// <summary>
        /// Stand-in only: frames per second for GotoAndPlayByFrame/GotoAndStopByFrame.
        /// </summary>
        public const float placeholderFrameRate = 24f;

        public UnityDragonBonesData unityData;
        public string armatureName;
        public bool isUGUI;

        // Added by the game's modified runtime (StoryStage): fit a UI armature to sizeScale.
        public bool isAlterScale;
        public Vector2 sizeScale;

        private int _sortingOrder;

        private Armature _armature;

        /// <summary>
        /// Stand-in only: what the runtime's factory does when it builds an armature onto this
        /// component (DBHelper.BuildDragonBone calls it). dragonBonesName names the data, which is
        /// not loaded (no art); data may be null, and then unityData stays null. The armature is
        /// made again under the new name, with no animation playing.
        /// </summary>
        public void Init(string dragonBonesName, string armatureName, UnityDragonBonesData data, bool isUGUI = false)
        {
            unityData = data;
            this.armatureName = armatureName;
            this.isUGUI = isUGUI;
            if (_armature != null)
            {
                _armature.clock = null;
            }
            _armature = null;
        }

        public Armature armature
        {
            get
            {
                if (_armature == null || _armature._proxyId != GetInstanceID())
                {
                    _armature = new Armature(this, string.IsNullOrEmpty(armatureName) ? gameObject.name : armatureName);
                    _armature.clock = WorldClock.clock;
                }
                return _armature;
            }
        }

        public Animation animation
        {
            get { return armature.animation; }
        }

        public int sortingOrder
        {
            get { return _sortingOrder; }
            set { _sortingOrder = value; }
        }

        /// <summary>
        /// The scale that fits the armature into sizeScale. With no art its bounds are unknown,
        /// so this is always one.
        /// </summary>
        public Vector3 UIScale
        {
            get { return new Vector3(1f, 1f, 1f); }
        }

        /// <summary>
        /// Stand-in only: raises a frame event as the armature data would, with this armature and
        /// its current animation state.
        /// </summary>
        public void DispatchFrameEvent(string eventName)
        {
            DispatchDBEvent(EventObject.FRAME_EVENT, new EventObject
            {
                name = eventName,
                armature = armature,
                animationState = armature.animation.GetState(armature.animation.lastAnimationName)
            });
        }
    }
}
