// Stand-in for Unity's static services: Input (the host's mouse), Time, PlayerPrefs (ints, in
// memory), Resources (the Resources folder copied beside the program), JsonUtility, Debug (console),
// Physics2D.OverlapPoint and SceneManager.LoadScene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Input
    {
        internal static bool _down, _up, _held;
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButtonDown(int button) => button == 0 && _down;
        public static bool GetMouseButtonUp(int button) => button == 0 && _up;
        public static bool GetMouseButton(int button) => button == 0 && _held;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> _ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => _ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => _ints[key] = value;
        public static void DeleteAll() => _ints.Clear();
    }

    /// <summary>Loads by path from the Resources folder beside the program: TextAsset from .txt or .json,
    /// AudioClip from .wav (its length from the header), Sprite from .png (its size from the header).</summary>
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> _loaded = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object
        {
            if (_loaded.TryGetValue((path, typeof(T)), out Object o)) return (T)o;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = Path.GetFileName(path);
            Object asset = null;
            if (typeof(T) == typeof(TextAsset))
            {
                string found = File.Exists(file + ".txt") ? file + ".txt" : File.Exists(file + ".json") ? file + ".json" : null;
                if (found != null) asset = new TextAsset { name = name, text = File.ReadAllText(found, Encoding.UTF8) };
            }
            else if (typeof(T) == typeof(AudioClip) && File.Exists(file + ".wav"))
                asset = new AudioClip { name = name, length = WavLength(File.ReadAllBytes(file + ".wav")) };
            else if (typeof(T) == typeof(Sprite) && File.Exists(file + ".png"))
            {
                byte[] png = File.ReadAllBytes(file + ".png");
                var texture = new Texture2D(BigEndian(png, 16), BigEndian(png, 20)) { name = name };
                asset = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
            _loaded[(path, typeof(T))] = asset;
            return (T)asset;
        }

        static int BigEndian(byte[] b, int at) => b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];

        static float WavLength(byte[] wav)
        {
            int byteRate = BitConverter.ToInt32(wav, 28);
            for (int at = 12; at + 8 <= wav.Length; at += 8 + BitConverter.ToInt32(wav, at + 4))
                if (Encoding.ASCII.GetString(wav, at, 4) == "data") return (float)BitConverter.ToInt32(wav, at + 4) / byteRate;
            return 0;
        }
    }

    public static class JsonUtility
    {
        /// <summary>Fills the public fields of a new T from a JSON object.</summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }

    public static class Debug
    {
        static void Write(string level, object message)
        {
            string line = level + message;
            Engine.Log.Add(line);
            Console.WriteLine(line);
        }

        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
    }

    public static class Physics2D
    {
        /// <summary>The enabled collider of an active object under the point (the nearest in z).</summary>
        public static Collider2D OverlapPoint(Vector2 point) => Runtime.OverlapPoint(point);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Switches to the named scene at the end of the frame.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.Scenes.Add(sceneName);
            Runtime.PendingScene = sceneName;
        }
    }
}
