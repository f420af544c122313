// A stand-in for the Unity engine: logging, the application, Resources and the inspector attributes.
using System;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error, Warning, Log }

    public static class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log);
        /// <summary>
        /// The context argument is ignored in this stub; Unity uses it to highlight that object
        /// from the Console.
        /// </summary>
        public static void Log(object message, Object context) => Write(message, LogType.Log);
        public static void LogWarning(object message) => Write(message, LogType.Warning);
        public static void LogWarning(object message, Object context) => Write(message, LogType.Warning);
        public static void LogError(object message) => Write(message, LogType.Error);
        public static void LogError(object message, Object context) => Write(message, LogType.Error);
        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which shows the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }

        static void Write(object message, LogType type)
        {
            string text = message?.ToString() ?? "Null";
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.Raise(text, Environment.StackTrace, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static void Quit() => EngineHost.QuitRequested = true;
        internal static void Raise(string text, string stack, LogType type) => logMessageReceived?.Invoke(text, stack, type);
        internal static void ResetHandlers() => logMessageReceived = null;
    }

    public static class Resources
    {
        /// <summary>Loads Resources/&lt;path&gt;.png beside the program as a sprite; null when there is none.</summary>
        public static T Load<T>(string path) where T : Object
        {
            // Unity loads any asset type; this stub gives null for anything but Sprite, and its
            // Sprite carries only a name.
            if (typeof(T) != typeof(Sprite)) return null;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            if (!File.Exists(file)) return null;
            return (T)(Object)new Sprite { name = Path.GetFileName(path) };
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type Type0, Type1;
        public RequireComponent(Type type) { Type0 = type; }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}
