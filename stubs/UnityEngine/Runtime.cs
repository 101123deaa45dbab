// Stand-in for Unity's runtime services: Time, Application, Debug, PlayerPrefs (a JSON file under
// persistentDataPath), Input (keys pressed by the player's commands), Resources (files under the build output's
// Resources folder), Screen, Camera, Canvas, Sprite and textures (blank placeholders), Animator and Animation
// (they record what they are told).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time, deltaTime = 1f / 60f, unscaledTime, timeScale = 1f;
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string persistentDataPath = Environment.GetEnvironmentVariable("PHONICS_DATA_PATH")
            ?? Path.Combine(Path.GetTempPath(), "phonics-data");
        public static void Quit() { Debug.Log("Application.Quit"); Engine.Quit(); }
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL  " + url);
    }

    public static class Debug
    {
        public static event Action<string> logged;
        static readonly object gate = new object();
        public static void Log(object message)
        {
            var line = message?.ToString() ?? "Null";
            lock (gate)
            {
                Console.Out.WriteLine(line);
                logged?.Invoke(line);
            }
        }
        /// <summary>
        /// The warning goes out as a plain line with a prefix, where Unity logs it with the warning
        /// log type.
        /// </summary>
        public static void LogWarning(object message) => Log("Warning: " + message);
        public static void LogException(Exception e) => Log("Exception: " + e);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
                return values;
            }
        }
        /// <summary>
        /// Each change is written to the file at once, whereas Unity's PlayerPrefs keeps changes in
        /// memory until Save or quit.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? Convert.ToString(v) : defaultValue;
        public static void SetString(string key, string value) => Set(key, value);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
    }

    public enum KeyCode { Tab = 9, Return = 13 }

    public static class Input
    {
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static bool multiTouchEnabled = true;
        public static Vector3 mousePosition;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            // Any file found comes back as a TextAsset of its text, whatever its kind, where Unity
            // gives the asset in its own type.
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
    }

    public class Camera : Behaviour
    {
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public bool overrideSorting;
    }

    public class Texture : Object
    {
        public int width, height;
    }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public class Sprite : Object
    {
        public Texture2D texture = new Texture2D(1, 1);
        public Rect rect => new Rect(0, 0, texture.width, texture.height);
    }

    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetTrigger(string name) { triggers.Add(name); }
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void Play(string stateName) => triggers.Add(stateName);
    }

    // No animation clips are loaded here: as in Unity for an Animation without a clip, Play plays nothing and
    // returns false, and isPlaying stays false.
    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public bool Play() => false;
        public void Stop() { isPlaying = false; }
    }
}
