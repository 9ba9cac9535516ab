// Stand-in for the Unity engine (UnityEngine): application settings, screen, time, input, saved
// preferences, the console log and the Android bridge (which does nothing here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor,
        IPhonePlayer,
        Android,
        LinuxPlayer
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        static string persistentPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "word-game");

        // A setting: the environment variable PERSISTENT_DATA_PATH, or the tests' own folder.
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(persistentPath);
                return persistentPath;
            }
            set { persistentPath = value; }
        }

        static string assetsPath;

        // The project's Assets folder, found above the running program, or the tests' own folder.
        public static string dataPath
        {
            get
            {
                if (assetsPath != null)
                {
                    return assetsPath;
                }
                for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                {
                    string assets = Path.Combine(dir.FullName, "Assets");
                    if (Directory.Exists(assets))
                    {
                        return assets;
                    }
                }
                throw new DirectoryNotFoundException("No Assets folder above " + AppContext.BaseDirectory);
            }
            set { assetsPath = value; }
        }

        public static RuntimePlatform platform
        {
            // Always LinuxPlayer, whatever machine runs the code, where Unity reports the real
            // platform.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        /// <summary>
        /// Settable, and stays at the local network until a test changes it; Unity's is read-only
        /// and reports the real connection.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void OpenURL(string url)
        {
            // Only logs the link, where Unity opens it.
            Debug.Log("Application.OpenURL: " + url);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes that a test may change; Unity's width, height and dpi are read-only and
        /// report the real screen.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 160;
    }

    public static class Time
    {
        static float scale = 1;

        public static float deltaTime { get; private set; }
        internal static float time { get; private set; }
        internal static float unscaledTime { get; private set; }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value; }
        }

        internal static void Advance(float unscaledDelta)
        {
            deltaTime = unscaledDelta * scale;
            time += deltaTime;
            unscaledTime += unscaledDelta;
        }
    }

    public struct Touch
    {
        public Vector2 position;
    }

    // The host or a test sets the input for the next frame; presses and releases last one frame.
    public static class Input
    {
        static readonly bool[] down = new bool[3];
        static readonly bool[] up = new bool[3];
        static readonly HashSet<string> keys = new HashSet<string>();

        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return down[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return up[button];
        }

        /// <summary>
        /// An unknown key name gives false here, where Unity throws an ArgumentException.
        /// </summary>
        public static bool GetKey(string name)
        {
            return keys.Contains(name);
        }

        public static void PressMouseButton(int button)
        {
            down[button] = true;
        }

        public static void ReleaseMouseButton(int button)
        {
            up[button] = true;
        }

        public static void SetKey(string name, bool held)
        {
            if (held)
            {
                keys.Add(name);
            }
            else
            {
                keys.Remove(name);
            }
        }

        internal static void EndFrame()
        {
            Array.Clear(down);
            Array.Clear(up);
        }
    }

    // Kept as JSON in a file under persistentDataPath, so progress survives a restart.
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string loadedFrom;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        /// <summary>
        /// Each set rewrites the whole file at once, while Unity keeps changes in memory until
        /// PlayerPrefs.Save or a normal quit.
        /// </summary>
        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    // The Android Java bridge: nothing to call on this machine.
    public class AndroidJavaObject
    {
        public T Call<T>(string methodName, params object[] args)
        {
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            return default(T);
        }
    }
}
