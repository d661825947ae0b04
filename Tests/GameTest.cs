using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DemoProject;
using UnityEngine;
using UnityEngine.UI;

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
            // Found from the build output; a build outside the checkout finds it from this file.
            Engine.ResourcesFolder ??= Path.GetFullPath(Path.Combine(SourceFolder(), "..", "002_DemoProject", "Resources"));
            NewRun();
            Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1");
        }

        /// <summary>The game starts again: the scene is emptied, PlayerPrefs are reloaded from disk.</summary>
        protected static void NewRun()
        {
            Engine.Reset();
            ReloadStatics(typeof(RoomUnit.GameManager).Assembly);
            ReloadStatics(typeof(FilterWord.FilterHandler).Assembly);
        }

        private static string SourceFolder([System.Runtime.CompilerServices.CallerFilePath] string file = "") => Path.GetDirectoryName(file);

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
            types = types.Distinct().ToList();
            foreach (Type type in types)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsLiteral && !field.IsInitOnly)
                    {
                        field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                    }
                    else if (field.IsInitOnly)
                    {
                        // Compiled code may keep a readonly collection it has seen: empty it too.
                        (field.GetValue(null) as System.Collections.IDictionary)?.Clear();
                        (field.GetValue(null) as System.Collections.IList)?.Clear();
                    }
                }
            }
            // Field initializers first; static constructors written out (which may call other
            // classes, as AchievementHelper's reads GameData) after them.
            foreach (bool fieldsOnly in new[] { true, false })
            {
                foreach (Type type in types.Where(t => t.TypeInitializer != null && !t.IsGenericType
                    && t.Attributes.HasFlag(TypeAttributes.BeforeFieldInit) == fieldsOnly))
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

        /// <summary>The fixed bar (FixedForm with Money and Plot) as its prefab holds it.</summary>
        protected static FixedForm FixedFormPrefab()
        {
            GameObject go = Prefab("UIPrefab/FixedForm", "FixedForm", typeof(FixedForm));
            var form = go.GetComponent<FixedForm>();
            Child(go, "btnPhysicalPower");
            form.pPText = Child(go, "PhysicalPower", typeof(Text)).GetComponent<Text>();
            form.pPSlider = Child(go, "PhysicalPowerSlider", typeof(Slider)).GetComponent<Slider>();
            Child(Child(Child(go, "Money"), "BackGround"), "MonyText", typeof(Text));
            GameObject plot = Child(go, "PlotValue");
            Child(plot, "PlotSlot_1");
            Child(plot, "PlotSlot_2");
            Child(plot, "Scenario Panel Slider", typeof(Slider));
            Child(plot, "Fanfanrunner");
            form.dailyShareObj = Child(go, "DailyShare");
            form.dailyShareBtn = Child(form.dailyShareObj, "DailyShareBtn");
            form.dailyDB = Child(form.dailyShareObj, "DailyDB", typeof(DragonBones.UnityArmatureComponent))
                .GetComponent<DragonBones.UnityArmatureComponent>();
            return form;
        }

        /// <summary>A message as a form sends it (BaseUIForm.SendMessage).</summary>
        protected static void Send(string type, object value)
        {
            MessageCenter.SendMessage(type, new KeyValuesUpdate(type, value));
        }

        protected static System.Collections.Generic.List<object> Listen(string type)
        {
            var got = new System.Collections.Generic.List<object>();
            MessageCenter.AddMsgListener(type, p => got.Add(p.Values));
            return got;
        }

        protected static System.Collections.Generic.List<object> ListenEvent(string name)
        {
            var got = new System.Collections.Generic.List<object>();
            Singleton<EventManager>.Instance.AddEventListener(name, (n, o) => got.Add(o));
            return got;
        }

        protected static T Live<T>(string path) where T : Component
        {
            GameObject go = GameObject.Find(path);
            return go == null ? null : go.GetComponent<T>();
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
