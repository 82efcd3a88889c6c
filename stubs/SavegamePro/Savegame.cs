// Replacement for the SavegamePro asset: a key/value store kept in one JSON file under persistentDataPath/<folder>/<file>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace SavegamePro
{
    public class SavegameSettings
    {
        public string fileName;
        public string folderName;

        public SavegameSettings(string fileName, string folderName)
        {
            this.fileName = fileName;
            this.folderName = folderName;
        }

        public string FilePath => Path.Combine(Application.persistentDataPath, folderName, fileName);
    }

    public class Savegame
    {
        static readonly List<WeakReference<Savegame>> live = new List<WeakReference<Savegame>>();

        readonly SavegameSettings settings;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        static Savegame()
        {
            // A reset engine may point persistentDataPath elsewhere: every store reads its file again.
            Engine.OnReset += () =>
            {
                lock (live)
                {
                    foreach (WeakReference<Savegame> reference in live)
                    {
                        if (reference.TryGetTarget(out Savegame savegame))
                        {
                            savegame.ReadFromDisk();
                        }
                    }
                }
            };
        }

        public Savegame(SavegameSettings settings)
        {
            this.settings = settings;
            lock (live)
            {
                live.Add(new WeakReference<Savegame>(this));
            }
        }

        public void Save<T>(string key, T value)
        {
            values[key] = value;
        }

        /// <summary>
        /// Throws ArgumentException when the key is missing or holds a value of another type.
        /// </summary>
        public T Load<T>(string key)
        {
            if (!values.TryGetValue(key, out object value))
            {
                throw new ArgumentException("No saved value for key " + key, nameof(key));
            }
            if (!(value is T typed))
            {
                throw new ArgumentException("Saved value for key " + key + " is not a " + typeof(T).Name, nameof(key));
            }
            return typed;
        }

        public void ReadFromDisk()
        {
            values.Clear();
            string path = settings.FilePath;
            if (!File.Exists(path))
            {
                return;
            }
            using JsonDocument document = JsonDocument.Parse(File.ReadAllText(path));
            foreach (JsonProperty entry in document.RootElement.EnumerateObject())
            {
                JsonElement value = entry.Value.GetProperty("v");
                switch (entry.Value.GetProperty("t").GetString())
                {
                    case "int": values[entry.Name] = value.GetInt32(); break;
                    case "float": values[entry.Name] = value.GetSingle(); break;
                    case "bool": values[entry.Name] = value.GetBoolean(); break;
                    default: values[entry.Name] = value.GetString(); break;
                }
            }
        }

        public void WriteToDisk()
        {
            string path = settings.FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using MemoryStream stream = new MemoryStream();
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
            {
                writer.WriteStartObject();
                foreach (KeyValuePair<string, object> entry in values)
                {
                    writer.WriteStartObject(entry.Key);
                    switch (entry.Value)
                    {
                        case int i: writer.WriteString("t", "int"); writer.WriteNumber("v", i); break;
                        case float f: writer.WriteString("t", "float"); writer.WriteNumber("v", f); break;
                        case bool b: writer.WriteString("t", "bool"); writer.WriteBoolean("v", b); break;
                        default: writer.WriteString("t", "string"); writer.WriteString("v", entry.Value?.ToString()); break;
                    }
                    writer.WriteEndObject();
                }
                writer.WriteEndObject();
            }
            File.WriteAllBytes(path, stream.ToArray());
        }
    }
}
