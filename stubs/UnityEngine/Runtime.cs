// Stand-in for Unity's runtime services (UnityEngine): Time, Screen, Input, Application, Debug,
// GUI, PlayerPrefs (kept in a file), Resources (text assets beside the program) and Shader.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; }
        public static float timeScale { get; set; }
        public static int frameCount { get; internal set; }

        static Time() { Reset(); }

        internal static void Reset()
        {
            time = 0; deltaTime = 0; fixedTime = 0; frameCount = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1.0f;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 in this stub, whereas Unity reports the actual screen or window
        /// size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static int sleepTimeout { get; set; }
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
    }

    public static class Application
    {
        public static bool isPlaying { get { return Engine.Running; } }
        /// <summary>Ends the host loop; PlayerPrefs are written, as the engine does when the game quits.</summary>
        public static void Quit()
        {
            Engine.QuitRequested = true;
            PlayerPrefs.Save();
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard error rather than to Unity's console.
        /// </summary>
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public static class GUI
    {
        /// <summary>Labels drawn in this frame's OnGUI, kept for the host to print.</summary>
        public static readonly List<string> labels = new List<string>();
        /// <summary>
        /// Only records the text; nothing is drawn and position is ignored, unlike Unity's
        /// GUI.Label, which draws it.
        /// </summary>
        public static void Label(Rect position, string text) { labels.Add(text); }
    }

    /// <summary>Key/value store in a text file: PLAYERPREFS_PATH, or playerprefs.txt in the working folder.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
                return string.IsNullOrEmpty(path) ? "playerprefs.txt" : path;
            }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                    }
                }
                return values;
            }
        }

        internal static void Unload() { values = null; }

        public static int GetInt(string key, int defaultValue)
        {
            string s;
            int v;
            return Values.TryGetValue(key, out s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in Values) lines.Add(pair.Key + "\t" + pair.Value);
            File.WriteAllLines(FilePath, lines);
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(byte[] data) { this.data = data; }
        public byte[] bytes { get { return data; } }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/&lt;name&gt;.txt beside the program as a TextAsset.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            // Only TextAsset loads here and any other type gives null, while Unity loads any asset
            // type found under a Resources folder.
            if (systemTypeInstance != typeof(TextAsset)) return null;
            string file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (!File.Exists(file)) return null;
            TextAsset asset = new TextAsset(File.ReadAllBytes(file));
            asset.name = path;
            return asset;
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Empty body in this stub; Unity fully loads all shaders here.
        /// </summary>
        public static void WarmupAllShaders() { }
    }
}
