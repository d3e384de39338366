// Stand-in for the engine's static services: Time (advanced by the frame entry), Debug (prints to
// the console), Application, Screen, AudioListener, and the inspector attributes.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static double TimeAsDouble { get; private set; }

        public static float deltaTime { get; private set; }

        public static float time
        {
            get { return (float)TimeAsDouble; }
        }

        /// <summary>
        /// This reads the same clock as time. There is no timeScale here, so scaled and unscaled
        /// time never differ, whereas in the engine they part whenever timeScale is not 1.
        /// </summary>
        public static float unscaledTime
        {
            get { return (float)TimeAsDouble; }
        }

        public static int frameCount { get; private set; }

        internal static void Advance(float seconds)
        {
            deltaTime = seconds;
            TimeAsDouble += seconds;
            frameCount++;
        }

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
            Engine.Log(LogType.Log, message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            Engine.Log(LogType.Warning, message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message)
        {
            Engine.Log(LogType.Error, message == null ? "Null" : message.ToString());
        }

        public static void LogException(Exception exception)
        {
            Engine.Log(LogType.Exception, exception.ToString());
        }
    }

    public static class Application
    {
        private static string _persistentDataPath;

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The folder PlayerPrefs is kept in; the host points it at its data folder.</summary>
        public static string persistentDataPath
        {
            get { return _persistentDataPath ?? (_persistentDataPath = Path.Combine(AppContext.BaseDirectory, "data")); }
        }

        /// <summary>Not in the engine's API: the host sets the data folder before the game starts.</summary>
        public static void SetPersistentDataPath(string path)
        {
            Directory.CreateDirectory(path);
            _persistentDataPath = path;
            PlayerPrefs.Reload();
        }

        public static void OpenURL(string url)
        {
            // This only prints the address, while the engine hands it to the system to open.
            Console.WriteLine("[Application] open URL " + url);
        }

        public static void Quit()
        {
            Console.WriteLine("[Application] quit");
            Engine.QuitRequested = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here, with a fixed 1080 by 1920 default; the engine's Screen.width and height
        /// are read-only and report the actual window size.
        /// </summary>
        public static int width { get; set; } = 1080;

        public static int height { get; set; } = 1920;
    }

    public static class AudioListener
    {
        public static bool pause { get; set; }

        public static float volume { get; set; } = 1f;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
