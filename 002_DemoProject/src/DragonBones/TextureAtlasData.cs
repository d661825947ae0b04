namespace DragonBones
{
    /// <summary>
    /// - Armature action type.
    /// </summary>
    /// <version>DragonBones 3.0</version>
    /// <language>en_US</language>
    public enum ActionType
    {
        /// <summary>
        /// - Play a single frame animation.
        /// </summary>
        /// <version>DragonBones 3.0</version>
        Play = 0,
        /// <summary>
        /// - Frame zero event type, when the animation is played, the event is triggered.
        /// </summary>
        /// <version>DragonBones 5.0</version>
        Frame = 10,
        /// <summary>
        /// - sound event type, when the animation is played, the event is triggered.
        /// </summary>
        /// <version>DragonBones 5.0</version>
        Sound = 11
    }

    /// <summary>
    /// - Armature types.
    /// </summary>
    /// <version>DragonBones 3.0</version>
    /// <language>en_US</language>
    public enum ArmatureType
    {
        /// <summary>
        /// None is -1, so a zero-initialized ArmatureType field reads as Armature, not None.
        /// </summary>
        None = -1,
        /// <summary>
        /// - Armature type.
        /// </summary>
        Armature = 0,
        /// <summary>
        /// - MovieClip type.
        /// </summary>
        MovieClip = 1,
        /// <summary>
        /// - Stage type, Only used for Armature objects, The instance is a Stage instance.
        /// </summary>
        /// <version>DragonBones 4.5</version>
        Stage = 2,
    }

    /// <summary>
    /// - Animation fade out mode.
    /// </summary>
    /// <version>DragonBones 4.5</version>
    /// <language>en_US</language>
    public enum AnimationFadeOutMode
    {
        /// <summary>
        /// None is zero and is the default. The values are plain ordinals, not combinable flags.
        /// </summary>
        None = 0,
        SameLayer = 1,
        SameGroup = 2,
        SameLayerAndGroup = 3,
        All = 4,
        Single = 5,
    }

    /// <summary>
    /// - Bounding box type.
    /// </summary>
    /// <version>DragonBones 5.0</version>
    /// <language>en_US</language>
    public enum BoundingBoxType
    {
        /// <summary>
        /// None is -1, so a zero-initialized BoundingBoxType field reads as Rectangle, not None.
        /// </summary>
        None = -1,
        /// <summary>
        /// - Rectangle bounding box type.
        /// </summary>
        Rectangle = 0,
        /// <summary>
        /// - Ellipse bounding box type.
        /// </summary>
        Ellipse = 1,
        /// <summary>
        /// - Polygon bounding box type.
        /// </summary>
        /// <version>DragonBones 5.1</version>
        Polygon = 2,
    }

    /// <summary>
    /// Apart from InSide, each value is a separate bit, so codes combine with bitwise OR: Left |
    /// Top gives 5.
    /// </summary>
    internal enum OutCode
    {
        /// <summary>
        /// Zero means no bit is set.
        /// </summary>
        InSide = 0,
        Left = 1,
        Right = 2,
        Top = 4,
        Bottom = 8
    }
}
