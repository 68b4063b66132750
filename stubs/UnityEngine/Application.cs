// Stand-in for UnityEngine.Application, Debug, PlayerPrefs, Input, Screen and SystemInfo on this machine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        internal static void ClearEvents()
        {
            logMessageReceived = null;
            logMessageReceivedThreaded = null;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }

        // The host's --data folder, else a folder under the user's home.
        public static string persistentDataPath
        {
            get
            {
                var p = Engine.DataPath;
                if (string.IsNullOrEmpty(p))
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-data");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static string version => "1.0";
        public static string identifier => "com.example.game";
        public static string productName => "Game";
        public static string unityVersion => "2019.4.0f1";
        /// <summary>
        /// Always Android, whatever machine runs the code; Unity reports the platform it actually
        /// runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// The URL is only printed to the console; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

        public static void Quit() => Quit(0);

        public static void Quit(int exitCode)
        {
            if (Engine.QuitRequested) return;
            Engine.SendToAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild => Engine.DebugBuild;

        static void Write(LogType type, object message)
        {
            string text = message is Exception ex ? ex.GetType().Name + ": " + ex.Message : message?.ToString() ?? "Null";
            string trace = message is Exception e2 ? Trim(e2.StackTrace) : "";
            if (Engine.LogToConsole)
            {
                string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : "Error: ";
                Console.WriteLine(prefix + text + (trace.Length > 0 ? Environment.NewLine + trace : ""));
            }
            Application.RaiseLog(text, trace, type);
        }

        // Drops the reflection frames the engine's message calls add.
        static string Trim(string trace)
        {
            if (string.IsNullOrEmpty(trace)) return "";
            return string.Join(Environment.NewLine, trace.Split('\n').Select(l => l.TrimEnd('\r'))
                .Where(l => !l.Contains(" System.Reflection.") && !l.Contains("InvokeStub_")));
        }

        public static void Log(object message) => Write(LogType.Log, message);
        /// <summary>
        /// The context object is ignored; Unity uses it to link the log entry to that object.
        /// </summary>
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);

        /// <summary>
        /// Asserts are always checked here; in Unity, Debug.Assert calls are compiled only into
        /// builds with UNITY_ASSERTIONS, such as development builds.
        /// </summary>
        public static void Assert(bool condition)
        {
            if (!condition) Write(LogType.Assert, "Assertion failed");
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition) Write(LogType.Assert, message);
        }

    }

    // A real key/value store in a file in persistentDataPath, written on Save (and on quit).
    public static class PlayerPrefs
    {
        const string FileName = "playerprefs.json";
        static Dictionary<string, JToken> store;

        static string FilePath => Path.Combine(Application.persistentDataPath, FileName);

        static Dictionary<string, JToken> Store
        {
            get
            {
                if (store != null) return store;
                store = new Dictionary<string, JToken>();
                try
                {
                    if (File.Exists(FilePath))
                        foreach (var kv in JObject.Parse(File.ReadAllText(FilePath)))
                            store[kv.Key] = kv.Value;
                }
                catch (Exception e)
                {
                    Debug.LogWarning("PlayerPrefs: could not read " + FilePath + ": " + e.Message);
                }
                return store;
            }
        }

        internal static void ClearCache() => store = null;

        /// <summary>
        /// Ints can be stored, but this PlayerPrefs has no GetInt, nor the float getters and
        /// setters that Unity's has.
        /// </summary>
        public static void SetInt(string key, int value) => Store[key] = new JValue(value);
        public static void SetString(string key, string value) => Store[key] = new JValue(value ?? "");

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) =>
            Store.TryGetValue(key, out var v) && v.Type == JTokenType.String ? v.Value<string>() : defaultValue;

        public static bool HasKey(string key) => Store.ContainsKey(key);
        public static void DeleteKey(string key) => Store.Remove(key);
        public static void DeleteAll() => Store.Clear();

        public static void Save()
        {
            var o = new JObject();
            foreach (var kv in Store) o[kv.Key] = kv.Value;
            File.WriteAllText(FilePath, o.ToString(Formatting.Indented));
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    // Keys come from the host's `key` command for one frame, the mouse from its tap and drag; there is no touch screen.
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.KeysDown.Contains(key);
        public static bool GetMouseButton(int button) => button == 0 && Engine.MouseHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && Engine.MouseUp;
        public static Vector3 mousePosition => Engine.MousePosition;
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        /// <summary>
        /// Width, height and dpi are fixed values; Unity reports the device's real screen.
        /// </summary>
        public static int width => 1024;
        public static int height => 600;
        public static float dpi => 160f;
        public static bool fullScreen { get; set; } = true;
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
    }

    public enum DeviceType
    {
        Unknown,
        Handheld,
        Console,
        Desktop
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Stand-in device";
        public static string deviceName => Environment.MachineName;
        public static DeviceType deviceType => DeviceType.Handheld;
        /// <summary>
        /// A fixed string, the same on every machine; Unity gives a value per device.
        /// </summary>
        public static string deviceUniqueIdentifier => "0000000000000000";
        public static string operatingSystem => "Android OS (" + Environment.OSVersion + ")";
        public static string graphicsDeviceName => "None";
        public static string graphicsDeviceVendor => "None";
        public static int graphicsMemorySize => 0;
        public static int maxTextureSize => 4096;
        public static int processorCount => Environment.ProcessorCount;
        public static string processorType => System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString();
        /// <summary>
        /// Megabytes of memory available to the .NET garbage collector, not the device's physical
        /// memory that Unity reports.
        /// </summary>
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
    }
}
