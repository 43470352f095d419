// Stand-in for Unity's Application, Debug, Time and SystemInfo (UnityEngine) with their enums.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum LogType
    {
        /// <summary>
        /// Assert (1) is left out, unlike Unity's LogType.
        /// </summary>
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    /// <summary>
    /// Only two of Unity's four device types are here; Handheld (1) and Console (2) are missing.
    /// </summary>
    public enum DeviceType
    {
        Unknown = 0,
        Desktop = 3
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Hugarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
        Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
        Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
        Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41,
        Unknown = 42, Hungarian = 18
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Always true here, whereas Unity gives false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static string persistentDataPath { get { return EngineHost.PersistentDataPath; } }
        public static SystemLanguage systemLanguage { get { return EngineHost.SystemLanguage; } }
        public static NetworkReachability internetReachability { get { return EngineHost.InternetReachability; } }
        /// <summary>
        /// Both are fixed values here; in Unity they come from the player settings.
        /// </summary>
        public static string bundleIdentifier { get { return "com.fenbemex.bebebearsfree"; } }
        public static string version { get { return "1.0"; } }

        public static void OpenURL(string url)
        {
            EngineHost.OpenedUrls.Add(url);
        }

        public static void LoadLevel(string name)
        {
            Runtime.RequestScene(name);
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            var handler = logMessageReceived;
            if (handler != null) handler(condition, stackTrace, type);
        }

        internal static bool HasLogListeners { get { return logMessageReceived != null; } }

        internal static void ClearLogListeners()
        {
            logMessageReceived = null;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }
        /// <summary>
        /// The context object is ignored here; Unity uses it to link the message to that object.
        /// </summary>
        public static void LogError(object message, Object context) { Write(message, LogType.Error); }
        public static void LogFormat(string format, params object[] args) { Write(string.Format(format, args), LogType.Log); }

        public static void LogException(Exception exception)
        {
            Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? "");
        }

        private static void Write(object message, LogType type, string stackTrace = null)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            if (type == LogType.Exception) Console.WriteLine(stackTrace);
            if (Application.HasLogListeners)
            {
                Application.RaiseLog(text, stackTrace ?? new System.Diagnostics.StackTrace(2, false).ToString(), type);
            }
        }
    }

    public static class Time
    {
        public static float time { get { return (float)Runtime.Time; } }
        public static float deltaTime { get { return EngineHost.DeltaTime; } }
    }

    public static class SystemInfo
    {
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return RuntimeInformation.OSArchitecture + " PC"; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
    }
}
