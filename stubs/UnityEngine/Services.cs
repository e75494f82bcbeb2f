// Stand-in for Unity's services: Debug logs to the host console, Application, PlayerPrefs (a JSON file), Screen, AudioListener.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Debug and Application write through Host.Print into the host log. PlayerPrefs reads
    /// PlayerPrefs.json on first access and keeps it in memory until Save writes it back. Each
    /// setter first deletes the key from all three typed maps, so a key holds one type at a time.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) { Host.Print("" + message); }
        public static void LogWarning(object message) { Host.Print("Warning: " + message); }
        public static void LogError(object message) { Host.Print("Error: " + message); }
        public static void LogException(Exception exception) { Host.Print("Exception: " + exception); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Application
    {
        // A blank 1x1 PNG.
        static readonly byte[] blankPng =
        {
            0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52, 0x00, 0x00, 0x00, 0x01,
            0x00, 0x00, 0x00, 0x01, 0x08, 0x06, 0x00, 0x00, 0x00, 0x1F, 0x15, 0xC4, 0x89, 0x00, 0x00, 0x00, 0x0B, 0x49, 0x44, 0x41,
            0x54, 0x78, 0xDA, 0x63, 0x60, 0x00, 0x02, 0x00, 0x00, 0x05, 0x00, 0x01, 0xE9, 0xFA, 0xDC, 0xD8, 0x00, 0x00, 0x00, 0x00,
            0x49, 0x45, 0x4E, 0x44, 0xAE, 0x42, 0x60, 0x82
        };

        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath { get; internal set; } = Directory.GetCurrentDirectory();

        internal static void Clear() { targetFrameRate = -1; }

        /// <summary>
        /// This only logs the address; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Host.Print("[URL] " + url); }

        public static void CaptureScreenshot(string filename)
        {
            string path = Path.Combine(persistentDataPath, filename);
            File.WriteAllBytes(path, blankPng);
            Host.Print("[Screenshot] " + path);
        }
    }

    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        static Store store;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store Data
        {
            get
            {
                if (store == null)
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), options) : new Store();
                return store;
            }
        }

        // Forgets the in-memory copy; the next access reads the file again.
        internal static void Clear() { store = null; }

        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.floats.TryGetValue(key, out float v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out string v) ? v : defaultValue;

        public static void SetInt(string key, int value) { DeleteKey(key); Data.ints[key] = value; }
        public static void SetFloat(string key, float value) { DeleteKey(key); Data.floats[key] = value; }
        public static void SetString(string key, string value) { DeleteKey(key); Data.strings[key] = value; }

        public static bool HasKey(string key) => Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
        }

        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, options)); }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed sizes until the host sets them, while Unity reports the real screen.
        /// </summary>
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;

        internal static void Clear() { volume = 1f; }
    }
}
