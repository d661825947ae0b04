// Stand-in for the Unity engine: Resources (text files under Engine.ResourcesFolder, registered objects, blank placeholders), ResourceRequest, TextAsset, Sprite, Material, Texture.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>();
        private static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();
        private static readonly Dictionary<string, Type> s_ArtTypes = new Dictionary<string, Type>
        {
            { ".ogg", typeof(AudioClip) }, { ".wav", typeof(AudioClip) }, { ".mp3", typeof(AudioClip) },
            { ".mp4", typeof(Video.VideoClip) }, { ".png", typeof(Sprite) }, { ".prefab", typeof(GameObject) },
        };

        /// <summary>Stand-in only: the object to return for a path. A GameObject is taken out of the scene and acts as a prefab.</summary>
        public static void Register(string path, Object asset)
        {
            GameObject go = asset as GameObject ?? (asset as Component)?.gameObject;
            go?.MakePrefab();
            s_Registered[Normalize(path)] = asset;
        }

        internal static void Reset()
        {
            s_Registered.Clear();
            s_Cache.Clear();
        }

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        /// <summary>Registered object, else a file (any extension) as TextAsset, else a blank placeholder of the type
        /// (untyped: an empty prefab GameObject). A missing TextAsset gives null, as in Unity.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            path = Normalize(path);
            if (s_Registered.TryGetValue(path, out var reg) && !Object.IsNull(reg))
            {
                if (type.IsInstanceOfType(reg)) return reg;
                if (reg is GameObject rg && typeof(Component).IsAssignableFrom(type) && rg.GetComponent(type) is Component rc) return rc;
            }
            if (s_Cache.TryGetValue((path, type), out var cached) && !Object.IsNull(cached)) return cached;
            Object result = Create(path, type);
            if (result != null) s_Cache[(path, type)] = result;
            return result;
        }

        private static Object Create(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            string file = FindFile(path);
            // A blank art placeholder file tells by its extension what an untyped load gives.
            if (file != null && type == typeof(Object) && s_ArtTypes.TryGetValue(Path.GetExtension(file).ToLowerInvariant(), out Type art))
                type = art;
            if (file != null && (type == typeof(Object) || type == typeof(TextAsset)))
                return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
            if (type == typeof(TextAsset)) return null;
            // Unity's Resources.Load returns null for any path with no asset, but here only a
            // TextAsset load does; every other type gets a new blank object named after the last
            // path segment.
            if (type == typeof(Object) || type == typeof(GameObject)) return GameObject.CreatePrefab(name);
            if (typeof(Component).IsAssignableFrom(type)) return GameObject.CreatePrefab(name).AddComponent(type);
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        private static string FindFile(string path)
        {
            string root = Engine.ResourcesFolder;
            if (root == null) return null;
            int slash = path.LastIndexOf('/');
            string dir = slash < 0 ? root : Path.Combine(root, path.Substring(0, slash));
            string stem = path.Substring(slash + 1);
            if (!Directory.Exists(dir)) return null;
            string[] files = Directory.GetFiles(dir);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (var comparison in new[] { StringComparison.Ordinal, StringComparison.OrdinalIgnoreCase })
                foreach (var f in files)
                    if (!f.EndsWith(".meta") && string.Equals(Path.GetFileNameWithoutExtension(f), stem, comparison)) return f;
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object => Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o);

        /// <summary>Registered objects under the folder, then one asset per file in it.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            var list = new List<Object>();
            foreach (var kv in s_Registered)
                if ((kv.Key == path || kv.Key.StartsWith(path + "/")) && systemTypeInstance.IsInstanceOfType(kv.Value)) list.Add(kv.Value);
            string dir = Engine.ResourcesFolder == null ? null : Path.Combine(Engine.ResourcesFolder, path);
            if (dir != null && Directory.Exists(dir))
            {
                string[] files = Directory.GetFiles(dir);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (var f in files)
                {
                    if (f.EndsWith(".meta")) continue;
                    Object o = Load((path.Length > 0 ? path + "/" : "") + Path.GetFileNameWithoutExtension(f), systemTypeInstance);
                    if (o != null && !list.Contains(o)) list.Add(o);
                }
            }
            return list.ToArray();
        }

        public static ResourceRequest LoadAsync(string path) => new ResourceRequest { asset = Load(path) };

        public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest { asset = Load(path, type) };

        private static string Normalize(string path) => (path ?? "").Replace('\\', '/').Trim('/');
    }

    /// <summary>Done at once: the asset is there as soon as LoadAsync returns.</summary>
    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class TextAsset : Object
    {
        private readonly string m_Text;

        public TextAsset() : this("") { }

        public TextAsset(string text)
        {
            m_Text = text ?? "";
        }

        public string text => m_Text;

        public override string ToString() => text;
    }

    public sealed class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Material : Object
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }
}
