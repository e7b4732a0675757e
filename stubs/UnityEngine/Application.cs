// Stand-in for the game engine (Unity cannot run here): application, time, input, logging, sound,
// saved preferences and resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isEditor { get; internal set; }
        public static string dataPath { get; internal set; } = ".";
        public static string persistentDataPath { get; internal set; } = ".";
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; }

        public static void LoadLevel(string name) { Engine.RequestLoad(Engine.SceneIndex(name)); }
        public static void LoadLevel(int index) { Engine.RequestLoad(index); }
        public static void Quit() { Engine.quitRequested = true; }

        // The renderer is not rebuilt: a blank image of the screen size times the factor.
        public static void CaptureScreenshot(string filename, int superSize)
        {
            int factor = Math.Max(1, superSize);
            Engine.Png.WriteBlank(filename, Screen.width * factor, Screen.height * factor);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go only to standard output, errors with an "[error]" prefix, unlike Unity,
        /// which writes them to its console and log file.
        /// </summary>
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("[error] " + message); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only these eight keys exist and their values count from zero, unlike Unity's KeyCode,
        /// which has many more keys with other values.
        /// </summary>
        Space, LeftArrow, RightArrow, F2, F5, Keypad0, KeypadPlus, KeypadMinus
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
        public int tapCount { get; internal set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly List<Touch> touches = new List<Touch>();

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public int priority = 128;
        float playedAt = -1f;

        public bool isPlaying
        {
            get { return playedAt >= 0f && clip != null && (loop || Time.time - playedAt < clip.length); }
        }

        public void Play()
        {
            playedAt = Time.time;
            // Nothing is heard: Play only prints a "[sound]" line with the clip's name, and prints
            // nothing at zero listener volume, unlike Unity, which plays the audio.
            if (clip != null && AudioListener.volume > 0f) Console.WriteLine("[sound] " + clip.name);
        }

        public void Stop() { playedAt = -1f; }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        // Resources.Load<TextAsset>("a/b") reads dataPath/Resources/a/b.txt; anything else is null.
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(Application.dataPath, "Resources", path + ".txt");
            if (typeof(T) != typeof(TextAsset) || !File.Exists(file)) return null;
            return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } as T;
        }
    }

    // Kept in a file under persistentDataPath, read at start; Save writes it.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        internal static void Load()
        {
            values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Uri.UnescapeDataString(parts[1]), value = Uri.UnescapeDataString(parts[2]);
                if (parts[0] == "i") values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                else if (parts[0] == "f") values[key] = float.Parse(value, CultureInfo.InvariantCulture);
                else values[key] = value;
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, values.Select(kv =>
                (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" +
                Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteAll() { values.Clear(); }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static int GetInt(string key) { object v; return values.TryGetValue(key, out v) && v is int i ? i : 0; }
        public static float GetFloat(string key) { object v; return values.TryGetValue(key, out v) && v is float f ? f : 0f; }
        public static string GetString(string key) { object v; return values.TryGetValue(key, out v) && v is string s ? s : ""; }
    }
}
