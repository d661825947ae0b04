/*
 * String constants for animation names and name prefixes. RadioUnit uses RADIOLOOP and the three
 * MUSIC names to play DragonBones animations.
 */
using UnityEngine;

namespace RoomUnit
{
    public class OtherAction
    {
        public const string DOOROPEN = "open";
        public const string DOORCLOSE = "close";
        public const string RADIOLOOP = "xunhuan";
        public const string MUSICSTART = "start";
        public const string MUSICLOOP = "loop";
        public const string MUSICEND = "end";
        public const string ROLESTAMP = "gay";
        public const string ROLESLEEP = "sleep";
        public const string ROLESKR = "skr";
        public const string ROLEFONDLECAT = "lu";
        public const string ROLE_READ = "read";
        public const string ROLESTRETCH = "tou";
        /// <summary>
        /// The season values end with an underscore, ready to be joined to another name part.
        /// </summary>
        public const string SPRING = "chun_";
        public const string SUMMER = "xia_";
        public const string AUTUMN = "qiu_";
        public const string WINTER = "dong_";
    }
}
