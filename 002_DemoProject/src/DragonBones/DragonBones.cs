using UnityEngine;

namespace DragonBones
{
    /// <summary>
    /// - The offset mode.
    /// </summary>
    /// <version>DragonBones 5.5</version>
    public enum OffsetMode
    {
        /// <summary>
        /// None is the zero value, so an unset OffsetMode field reads as None.
        /// </summary>
        None,
        /// <summary>
        /// - The additive offset.
        /// </summary>
        Additive,
        /// <summary>
        /// - The override offset.
        /// </summary>
        Override
    }

    /// <summary>
    /// - Sorting mode of slot.
    /// </summary>
    /// <version>DragonBones 5.6.300</version>
    public enum SortingMode
    {
        /// <summary>
        /// - Sort by zdepth.
        /// </summary>
        SortByZ,
        /// <summary>
        /// - Sort by slotlist index.
        /// </summary>
        SortByOrder
    }

    /// <private/>
    internal enum TweenState
    {
        /// <summary>
        /// None is the zero value and the default of an unset TweenState field.
        /// </summary>
        None,
        Once,
        Always
    }

    /// <summary>
    /// - Display types.
    /// </summary>
    public enum DisplayType
    {
        /// <summary>
        /// None is -1, so a zero-initialized DisplayType field reads as Image, not None.
        /// </summary>
        None = -1,
        Image = 0,
        Armature = 1,
        Mesh = 2,
        BoundingBox = 3,
        Path = 4
    }

    /// <summary>
    /// - Tween types.
    /// </summary>
    public enum TweenType
    {
        /// <summary>
        /// None is zero, so an unset TweenType field reads as None.
        /// </summary>
        None = 0,
        Line = 1,
        Curve = 2,
        QuadIn = 3,
        QuadOut = 4,
        QuadInOut = 5
    }

    /// <summary>
    /// - Event listener callback.
    /// </summary>
    public delegate void ListenerDelegate<T>(string type, T eventObject);

    /// <summary>
    /// - An object that can be advanced by a clock.
    /// </summary>
    public interface IAnimatable
    {
        /// <summary>
        /// - Advance time.
        /// </summary>
        void AdvanceTime(float passedTime);

        /// <summary>
        /// - The clock that drives this object.
        /// </summary>
        WorldClock clock { get; set; }
    }
}
