// Stand-in for the Unity engine: Time, Application, Screen, Input, Handheld, Resources, PlayerPrefs, the
// yield instructions of coroutines, the inspector attributes and the loaded asset types.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static float deltaTimeValue;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        /// <summary>Scaled seconds of this frame; the fixed step inside FixedUpdate.</summary>
        public static float deltaTime => Engine.inFixedStep ? fixedDeltaTime : deltaTimeValue;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>The folder that holds Resources/; the host program sets it.</summary>
        public static string dataPath = AppContext.BaseDirectory;
        /// <summary>The folder that holds the saved prefs; the host program sets it.</summary>
        public static string persistentDataPath = Path.Combine(AppContext.BaseDirectory, "SaveData");
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed numbers unless the host assigns them, whereas Unity reports the real
        /// screen size.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class Input
    {
        /// <summary>
        /// Only the left button (0) can report a press here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.mouseDown;
    }

    /// <summary>There is no device here: a vibration is only counted.</summary>
    public static class Handheld
    {
        public static int VibrateCount;
        public static void Vibrate() => VibrateCount++;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute { }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Texture : Object { }

    public class AudioClip : Object { }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        static readonly string[] textFiles = { ".txt", ".json" }, soundFiles = { ".wav", ".ogg", ".mp3" }, imageFiles = { ".png", ".jpg", ".tga" };

        /// <summary>Registers a prefab asset built by the host; its tree leaves the scene.</summary>
        public static void AddPrefab(string path, GameObject prefab)
        {
            Engine.MakeAsset(prefab);
            prefabs[path] = prefab;
        }

        /// <summary>A registered prefab, else the file dataPath/Resources/path.ext; null when there is none.</summary>
        public static Object Load(string path)
        {
            if (prefabs.TryGetValue(path, out var prefab)) return prefab;
            string basePath = Path.Combine(Application.dataPath, "Resources", path);
            string name = Path.GetFileName(path);
            foreach (var ext in textFiles)
                if (File.Exists(basePath + ext)) return new TextAsset(File.ReadAllText(basePath + ext)) { name = name };
            // Sound and image files give an object with only a name and no audio or pixel data,
            // unlike Unity, which loads the asset's contents.
            if (soundFiles.Any(ext => File.Exists(basePath + ext))) return new AudioClip { name = name };
            if (imageFiles.Any(ext => File.Exists(basePath + ext))) return new Texture { name = name };
            return null;
        }

        /// <summary>
        /// Takes whatever Load found first and casts it, so an asset of another type found first at
        /// the same path yields null; Unity instead looks for an asset of type T.
        /// </summary>
        public static T Load<T>(string path) where T : Object => Load(path) as T;

        /// <summary>
        /// Does nothing here; Unity frees unreferenced assets and returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    /// <summary>Kept in a file under Application.persistentDataPath, written by Save, DeleteAll and quit.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (var line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                }
                return values;
            }
        }

        internal static void Unload() { values = null; }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);
        public static void SetString(string key, string value) => Values[key] = value ?? "";
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }
    }
}
