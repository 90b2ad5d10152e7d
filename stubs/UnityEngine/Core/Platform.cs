// Stand-in for UnityEngine's Application, Screen, Input, Time, Debug, SystemInfo and attributes; the host sets
// what a device would report (Engine.deviceOrientation, Engine.SetTouches, Application.internetReachability).
using System;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static int touchCount => Engine.Touches.Length;
        public static Touch GetTouch(int index) => Engine.Touches[index];
    }

    public static class Time
    {
        static float _deltaTime = 1f / 30;
        public static float deltaTime { get => Engine.InFixedUpdate ? fixedDeltaTime : _deltaTime; internal set => _deltaTime = value; }
        /// <summary>
        /// This is fixed at Unity's default of 0.02 and has no setter, while in Unity
        /// fixedDeltaTime can be assigned.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        // Raised on the main thread, as Unity does; messages from other threads arrive at the next frame.
        internal static void RaiseLog(string message, string stack, LogType type)
        {
            if (Environment.CurrentManagedThreadId == Engine.MainThread) logMessageReceived?.Invoke(message, stack, type);
            else Engine.Post(() => logMessageReceived?.Invoke(message, stack, type));
        }

        /// <summary>
        /// This starts at 30, while Unity starts at -1 (the platform's default rate), so code that
        /// reads it before setting it sees a different value.
        /// </summary>
        public static int targetFrameRate { get; set; } = 30;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p))
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Solitaire");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        /// <summary>
        /// The URL is only printed to the console, while Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public static class Screen
    {
        static ScreenOrientation _orientation = ScreenOrientation.AutoRotation;
        public static ScreenOrientation orientation
        {
            get => _orientation == ScreenOrientation.AutoRotation ? Engine.deviceOrientation : _orientation;
            set => _orientation = value;
        }
        public static int sleepTimeout { get; set; } = -2;
        public static bool fullScreen { get; set; }
    }

    public static class SystemInfo
    {
        public static string deviceModel => Environment.GetEnvironmentVariable("UNITY_DEVICE_MODEL") ?? "Headless";
    }

    public static class Debug
    {
        public static void Log(object message) => Log(LogType.Log, message);
        public static void LogWarning(object message) => Log(LogType.Warning, message);
        public static void LogError(object message) => Log(LogType.Error, message);
        public static void LogException(Exception e) =>
            Log(LogType.Exception, e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim(), e.StackTrace);
        static void Log(LogType type, object message) => Log(type, message?.ToString() ?? "Null", type == LogType.Error ? Environment.StackTrace : "");
        internal static void Log(LogType type, string message, string stack)
        {
            Console.WriteLine(type == LogType.Log ? message : type + ": " + message);
            Application.RaiseLog(message, stack, type);
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
