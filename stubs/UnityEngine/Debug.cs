// Stand-in for the Unity engine: Debug, Application, Screen, JsonUtility and the field attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    /// <summary>Each call writes one line to the Console and raises Application.logMessageReceived.</summary>
    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, Str(message), Application.Trace());
        public static void LogWarning(object message) => Write(LogType.Warning, Str(message), Application.Trace());
        public static void LogError(object message) => Write(LogType.Error, Str(message), Application.Trace());

        public static void LogException(Exception exception) =>
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");

        private static string Str(object message) => message?.ToString() ?? "Null";

        private static void Write(LogType type, string condition, string stackTrace)
        {
            string prefix = type == LogType.Log ? "" : type + ": ";
            // Newlines become " | " so every message prints as one console line, while listeners
            // still get the text unchanged; Unity keeps the line breaks in its log.
            Console.WriteLine(prefix + condition.Replace("\r", "").Replace("\n", " | "));
            // As the player's log does, an exception comes with where it was thrown.
            if (type == LogType.Exception) Console.WriteLine(stackTrace);
            Application.Raise(condition, stackTrace, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static string Trace() => logMessageReceived == null ? "" : Environment.StackTrace;

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            try { logMessageReceived?.Invoke(condition, stackTrace, type); }
            catch (Exception e) { Console.WriteLine("Exception in logMessageReceived: " + e.Message); }
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;

        /// <summary>
        /// The fullscreen argument is ignored in this stub, whereas Unity switches fullscreen mode
        /// with it; width and height also start at 1080 by 1920 instead of the real display size.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    /// <summary>Unity's JSON rules: public fields and [SerializeField] private fields; nested classes must be [Serializable];
    /// List&lt;T&gt; and arrays; enums as numbers; no properties, no dictionaries.</summary>
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            using var doc = JsonDocument.Parse(json);
            // Any JSON root is read into the given type here, a top-level array or number
            // included, unlike Unity, which throws an ArgumentException unless the JSON represents
            // an object type.
            return Read(doc.RootElement, type);
        }

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            using var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(w, obj, obj.GetType());
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) chain.Insert(0, t);
            foreach (var t in chain)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && Supported(f.FieldType))
                        yield return f;
        }

        private static bool Supported(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Supported(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Supported(t.GetGenericArguments()[0]);
            if (typeof(Object).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly) return false; // assets, dictionaries, delegates: skipped as in Unity
            return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        private static object Read(JsonElement e, Type type)
        {
            if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Null ? null : e.GetRawText();
            if (type == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
            if (type.IsEnum) return Enum.ToObject(type, e.ValueKind == JsonValueKind.Number ? e.GetInt64() : 0L);
            if (type == typeof(long) && e.ValueKind == JsonValueKind.Number && e.TryGetInt64(out long l)) return l;
            if (type.IsPrimitive)
            {
                double d = e.ValueKind == JsonValueKind.Number ? e.GetDouble() : e.ValueKind == JsonValueKind.String && double.TryParse(e.GetString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var p) ? p : 0;
                return type == typeof(char) ? (object)(char)d : Convert.ChangeType(d, type, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
                if (e.ValueKind == JsonValueKind.Array)
                    foreach (var x in e.EnumerateArray()) list.Add(Read(x, item));
                if (!type.IsArray) return list;
                var array = Array.CreateInstance(item, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            object obj = Activator.CreateInstance(type, true);
            if (e.ValueKind != JsonValueKind.Object) return obj;
            foreach (var f in Fields(type))
                if (e.TryGetProperty(f.Name, out var v)) f.SetValue(obj, Read(v, f.FieldType));
            return obj;
        }

        private static void Write(Utf8JsonWriter w, object value, Type type)
        {
            switch (value)
            {
                case null when type == typeof(string): w.WriteStringValue(""); return;
                case null when type.IsArray || type.IsGenericType: w.WriteStartArray(); w.WriteEndArray(); return;
                case null: value = Activator.CreateInstance(type, true); break;
                case string s: w.WriteStringValue(s); return;
                case bool b: w.WriteBooleanValue(b); return;
                case Enum _: w.WriteNumberValue(Convert.ToInt64(value)); return;
                case float f: w.WriteNumberValue(f); return;
                case double d: w.WriteNumberValue(d); return;
                case char c: w.WriteNumberValue(c); return;
                case IList list:
                    Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                    w.WriteStartArray();
                    foreach (var x in list) Write(w, x, item);
                    w.WriteEndArray();
                    return;
            }
            if (value.GetType().IsPrimitive) { w.WriteNumberValue(Convert.ToDecimal(value)); return; }
            w.WriteStartObject();
            foreach (var f in Fields(value.GetType()))
            {
                w.WritePropertyName(f.Name);
                Write(w, f.GetValue(value), f.FieldType);
            }
            w.WriteEndObject();
        }
    }
}
