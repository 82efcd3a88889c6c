// Stand-in for the Unity engine (UnityEngine): Application, Screen, QualitySettings, Cursor, PlayerPrefs (a JSON file) and Debug logging.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Fixed here, where Unity returns the product name set in the Player Settings.
        /// </summary>
        public static string productName { get { return "Game"; } }

        // The folder named by GAME_DATA_DIR, else ./data; read on every call and created if missing.
        public static string persistentDataPath
        {
            // Unity's path is a fixed folder per platform, company and product, but this one
            // follows the environment variable at each read, so files kept under it move when the
            // variable changes.
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                dir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "data" : dir);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void Quit() { Engine.Quit(); }

        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        internal static void ResetSettings()
        {
            targetFrameRate = -1;
            Screen.width = 1920;
            Screen.height = 1080;
            Screen.fullScreen = true;
            QualitySettings.s_Level = 0;
            Cursor.visible = true;
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static bool fullScreen { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The new size shows at once here, where Unity applies a resolution change only when
            // the current frame ends.
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        internal static int s_Level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = index; }

        public static int GetQualityLevel() { return s_Level; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static string s_File;

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null) Reload();
                return s_Values;
            }
        }

        // Reads the prefs file of the current persistentDataPath.
        internal static void Reload()
        {
            s_Values = new Dictionary<string, object>();
            s_File = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
            if (!File.Exists(s_File)) return;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(s_File)))
                {
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    {
                        string type = p.Value.GetProperty("type").GetString();
                        JsonElement v = p.Value.GetProperty("value");
                        if (type == "int") s_Values[p.Name] = v.GetInt32();
                        else if (type == "float") s_Values[p.Name] = v.GetSingle();
                        else s_Values[p.Name] = v.GetString();
                    }
                }
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is KeyNotFoundException || e is FormatException)
            {
                Debug.LogWarning("PlayerPrefs file could not be read: " + e.Message);
            }
        }

        public static void Save()
        {
            Dictionary<string, object> values = Values;
            Directory.CreateDirectory(Path.GetDirectoryName(s_File));
            using (FileStream fs = File.Create(s_File))
            using (Utf8JsonWriter w = new Utf8JsonWriter(fs, new JsonWriterOptions { Indented = true }))
            {
                w.WriteStartObject();
                foreach (KeyValuePair<string, object> p in values)
                {
                    w.WriteStartObject(p.Key);
                    if (p.Value is int i) { w.WriteString("type", "int"); w.WriteNumber("value", i); }
                    else if (p.Value is float f) { w.WriteString("type", "float"); w.WriteNumber("value", f); }
                    else { w.WriteString("type", "string"); w.WriteString("value", (string)p.Value); }
                    w.WriteEndObject();
                }
                w.WriteEndObject();
            }
        }

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is T t ? t : defaultValue;
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            // Each set rewrites the whole file at once, unlike Unity, which holds changes in
            // memory until Save or a normal quit.
            Save();
        }

        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    public static class Debug
    {
        static void Write(string line)
        {
            Engine.LogLines.Add(line);
            Console.WriteLine(line);
        }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Write(Text(message)); }
        public static void LogWarning(object message) { Write("Warning: " + Text(message)); }
        public static void LogError(object message) { Write("Error: " + Text(message)); }

        public static void LogException(Exception exception)
        {
            Write(exception.GetType().Name + ": " + exception.Message);
            Console.Error.WriteLine(exception.StackTrace);
        }
    }
}
