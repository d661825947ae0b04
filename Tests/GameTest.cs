using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// Each game test starts as play mode does: an empty scene, the game's static state as loaded
    /// (the engine reloads the scripting domain), and a save folder of its own.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string dataFolder;

        protected GameTest()
        {
            dataFolder = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataFolder);
            Engine.DataFolder = dataFolder;
            Engine.Reset();
            ReloadStatics(typeof(RoomUnit.GameManager).Assembly);
            Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1");
        }

        public virtual void Dispose()
        {
            Engine.Reset();
            try { Directory.Delete(dataFolder, true); } catch (IOException) { }
        }

        /// <summary>
        /// Static fields of the game's classes go back to their initial values: cleared, then the
        /// class's static initializer is run again (reflection would not run it twice).
        /// </summary>
        private static unsafe void ReloadStatics(Assembly game)
        {
            var types = game.GetTypes().Where(t => !t.ContainsGenericParameters).ToList();
            // Closed generic bases such as Singleton<EventManager> hold their own statics.
            types.AddRange(types.Select(t => t.BaseType).Where(b => b != null && b.IsGenericType && b.Assembly == game).Distinct().ToList());
            foreach (Type type in types.Distinct())
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsLiteral && !field.IsInitOnly)
                    {
                        field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                    }
                }
                if (type.TypeInitializer != null && !type.IsGenericType)
                {
                    ((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())();
                }
            }
        }

        /// <summary>
        /// An object built as a prefab would hold it: its scripts wake only when the game
        /// instantiates it from the path.
        /// </summary>
        protected static GameObject Prefab(string path, string name, params Type[] components)
        {
            var holder = new GameObject("prefabs");
            holder.SetActive(false);
            var go = new GameObject(name);
            go.transform.SetParent(holder.transform, false);
            foreach (Type type in components)
            {
                go.AddComponent(type);
            }
            Resources.Register(path, go);
            UnityEngine.Object.Destroy(holder);
            return go;
        }

        protected static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            foreach (Type type in components)
            {
                go.AddComponent(type);
            }
            return go;
        }
    }
}
