// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass): there is no Java side; calls reach nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A Java object reached by class name. Nothing runs: the ad class gets GDTInit and has no ad
    /// to show; a Java answer such as an ad error code is given by calling the game's receiver
    /// (ADManager.OnADError) directly.
    /// </summary>
    public class AndroidJavaObject
    {
        // Java static fields read so far, by "className.fieldName".
        private static readonly Dictionary<string, object> statics = new Dictionary<string, object>();

        private readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
        }

        /// <summary>
        /// A Java object field (e.g. UnityPlayer.currentActivity) is an object standing for it,
        /// the same one each time; other fields read as default.
        /// </summary>
        public ReturnType GetStatic<ReturnType>(string fieldName)
        {
            var key = className + "." + fieldName;
            object value;
            if (!statics.TryGetValue(key, out value) && typeof(ReturnType) == typeof(AndroidJavaObject))
            {
                value = new AndroidJavaObject(key);
                statics[key] = value;
            }
            return value is ReturnType ? (ReturnType)value : default(ReturnType);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
