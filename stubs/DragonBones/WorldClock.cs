// Stand-in for the DragonBones Unity runtime: WorldClock (advances every armature each frame) and UnitySlot.
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    /// <summary>
    /// Like the runtime's factory clock: one clock advances every built armature by Time.deltaTime
    /// each frame, whether or not its GameObject is active. A hidden "DragonBones Object" carries
    /// the MonoBehaviour that drives it; it is made again when needed (e.g. after Engine.Reset).
    /// </summary>
    public class WorldClock
    {
        public static readonly WorldClock clock = new WorldClock();

        private readonly List<IAnimatable> _animatables = new List<IAnimatable>();
        private static WorldClockDriver _driver;

        public void AdvanceTime(float passedTime)
        {
            foreach (var animatable in _animatables.ToArray())
            {
                if (_animatables.Contains(animatable))
                {
                    animatable.AdvanceTime(passedTime);
                }
            }
        }

        internal void Add(IAnimatable value)
        {
            if (!_animatables.Contains(value))
            {
                _animatables.Add(value);
            }
            if (this == clock && _driver == null)
            {
                _driver = new GameObject("DragonBones Object").AddComponent<WorldClockDriver>();
            }
        }

        internal void Remove(IAnimatable value)
        {
            _animatables.Remove(value);
        }
    }

    internal class WorldClockDriver : MonoBehaviour
    {
        void Update()
        {
            WorldClock.clock.AdvanceTime(Time.deltaTime);
        }
    }

    /// <summary>
    /// Named only by the game's CombineMeshInfo; slots are drawing, which is not done.
    /// </summary>
    public class UnitySlot
    {
    }
}
