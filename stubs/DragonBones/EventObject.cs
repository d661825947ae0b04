// Stand-in for the DragonBones Unity runtime: EventObject, the event sent to listeners.
namespace DragonBones
{
    public class EventObject
    {
        /// <summary>
        /// A frame event, named in the armature data (tests raise them: the data is not shipped).
        /// </summary>
        public const string FRAME_EVENT = "frameEvent";
        /// <summary>
        /// Sent when an animation state has played all its plays.
        /// </summary>
        public const string COMPLETE = "complete";

        /// <summary>
        /// The frame event name; empty for COMPLETE.
        /// </summary>
        public string name = "";
        public Armature armature;
        public AnimationState animationState;
    }
}
