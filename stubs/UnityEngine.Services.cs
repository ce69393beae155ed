// Stand-in for the Unity engine's services: Time, Debug, Screen, Application, Resources,
// PlayerPrefs and the inspector attributes. Plain, not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = 1f / 60f;
        public static int frameCount { get; internal set; }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Write(message, LogType.Log);
        }

        public static void LogError(object message)
        {
            Write(message, LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            Write(exception, LogType.Exception);
        }

        static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.OnLog(text, type);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1280 by 720 in this stub. Unity reports the current window or
        /// display size.
        /// </summary>
        public static int width { get; } = 1280;
        public static int height { get; } = 720;
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Every message that Debug logs.</summary>
        public static event LogCallback logMessageReceived;

        internal static void OnLog(string text, LogType type)
        {
            // The stack trace argument is always empty here, where Unity passes the stack trace of
            // the logged message.
            logMessageReceived?.Invoke(text, string.Empty, type);
        }

        /// <summary>The host's product settings.</summary>
        public static string productName { get; set; } = "Car Game";
        public static string identifier { get; set; } = "com.example.game";

        /// <summary>A folder on this machine.</summary>
        public static string persistentDataPath
        {
            // This stub uses a folder named by identifier under the system temp folder and creates
            // it on each read. Unity uses a per-platform application data folder.
            get { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), identifier)).FullName; }
        }

        static readonly List<string> screenshots = new List<string>();

        /// <summary>The renderer's capture: a blank image written under persistentDataPath at the end of the frame.</summary>
        public static void CaptureScreenshot(string filename)
        {
            screenshots.Add(Path.Combine(persistentDataPath, filename));
        }

        internal static void WriteScreenshots()
        {
            foreach (string file in screenshots)
                File.WriteAllBytes(file, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR4nGNgYGBgAAAABQABpfZFQAAAAABJRU5ErkJggg=="));
            screenshots.Clear();
        }
    }

    /// <summary>
    /// Loads assets from the Resources folder beside the build output. A settings asset is the
    /// engine's YAML: its class is named by m_EditorClassIdentifier and its fields follow.
    /// </summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".asset");
            if (!File.Exists(file))
                return null;
            Dictionary<string, string> values = File.ReadAllLines(file)
                .Where(l => l.StartsWith("  ") && l.Contains(':'))
                .Select(l => l.Trim().Split(new[] { ':' }, 2))
                .ToDictionary(kv => kv[0], kv => kv[1].Trim());
            string className = values["m_EditorClassIdentifier"].Split(new[] { "::" }, StringSplitOptions.None).Last();
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).First(t => t != null);
            ScriptableObject asset = ScriptableObject.CreateInstance(type);
            asset.name = values["m_Name"];
            foreach (FieldInfo field in type.GetFields())
                if (values.TryGetValue(field.Name, out string value))
                    field.SetValue(asset, Convert.ChangeType(value, field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
            return asset;
        }
    }

    /// <summary>Preferences kept in memory for the session; the host's Reset clears them.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static void SetString(string key, string value) { values[key] = value; }

        public static bool HasKey(string key) { return values.ContainsKey(key); }

        public static void DeleteAll() { values.Clear(); }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped here. Unity keeps it in a public header field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are dropped here. Unity keeps them in public min and max fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }
}
