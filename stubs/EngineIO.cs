// Stand-in for the Unity engine's camera, screen, input, saved preferences and resource loading (plain replacement so the game runs without Unity).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public bool orthographic = true;
        public float aspect => (float)Screen.width / Screen.height;
        public static Camera main => EngineHost.All<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
        /// <summary>
        /// Always maps as an unrotated orthographic camera and ignores both the orthographic flag
        /// and the camera's rotation, where Unity applies the camera's full projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Plain writable fields with fixed defaults, whereas in Unity these are read-only and
        /// follow the real screen.
        /// </summary>
        public static int width = 720;
        public static int height = 1280;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly List<Touch> touches = new List<Touch>();
        static bool pressed;
        internal static bool began;
        /// <summary>
        /// Has no effect, because at most one touch is ever held, whereas Unity reports each finger
        /// while this is true.
        /// </summary>
        public static bool multiTouchEnabled = true;
        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        /// <summary>
        /// Only the left button can ever read as held, whereas Unity also reports the right and
        /// middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && pressed;

        /// <summary>Host: the finger's phase at a screen point in pixels from the bottom left, for the next frame.</summary>
        public static void SetTouch(TouchPhase phase, Vector2 position)
        {
            touches.Clear();
            touches.Add(new Touch { fingerId = 0, position = position, phase = phase });
            mousePosition = position;
            began = phase == TouchPhase.Began;
            pressed = phase != TouchPhase.Ended && phase != TouchPhase.Canceled;
        }
        internal static void EndFrame() { touches.Clear(); began = false; }
        internal static void Reset() { EndFrame(); pressed = false; mousePosition = Vector3.zero; }
    }

    public enum EventType { MouseDown, MouseUp, MouseDrag, Repaint, Layout }

    public class Event
    {
        public EventType type;
        public static Event current { get; internal set; }
    }

    /// <summary>Saved preferences, kept in a file between runs: PLAYERPREFS_PATH, else playerprefs.txt in the working folder.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> data;
        static string path;

        /// <summary>The file; setting it (again) reads the preferences afresh from it, as a new start of the program does.</summary>
        public static string FilePath
        {
            get => path ?? Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.txt";
            set { path = value; data = null; }
        }

        static Dictionary<string, string> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) data[line.Substring(0, tab)] = JsonSerializer.Deserialize<string>(line.Substring(tab + 1));
                    }
                return data;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Data[key] = value.ToString();
        public static void SetString(string key, string value) => Data[key] = value ?? "";
        /// <summary>
        /// Within this class only this call writes the file, whereas Unity also saves preferences
        /// by itself when the application quits.
        /// </summary>
        public static void Save()
        {
            if (data == null) return;
            string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            Directory.CreateDirectory(dir);
            File.WriteAllLines(FilePath, data.Select(p => p.Key + "\t" + JsonSerializer.Serialize(p.Value)));
        }
    }

    /// <summary>Loads the game's Resources folder as copied next to the program: `path`.json.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            string text = File.ReadAllText(file);
            if (typeof(T) == typeof(TextAsset)) return (T)(Object)new TextAsset(text) { name = Path.GetFileName(path) };
            // Any other asset type, such as a prefab or a sprite, gives null here, whereas Unity
            // would load it.
            if (!typeof(ScriptableObject).IsAssignableFrom(typeof(T))) return null;
            var asset = ScriptableObject.CreateInstance(typeof(T));
            asset.name = Path.GetFileName(path);
            using (JsonDocument doc = JsonDocument.Parse(text))
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                {
                    FieldInfo f = typeof(T).GetField(p.Name, BindingFlags.Instance | BindingFlags.Public);
                    if (f != null) f.SetValue(asset, Read(f.FieldType, p.Value, f.GetValue(asset)));
                }
            return (T)(Object)asset;
        }

        // A Sprite is given by its name and comes back as a blank placeholder sprite of that name.
        static object Read(Type type, JsonElement e, object current)
        {
            if (type == typeof(Sprite)) return e.ValueKind == JsonValueKind.String ? new Sprite { name = e.GetString() } : null;
            Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (element != null)
            {
                var items = e.EnumerateArray().Select(x => Read(element, x, null)).ToList();
                if (type.IsArray)
                {
                    Array a = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                var list = (IList)(current ?? Activator.CreateInstance(type));
                foreach (object item in items) list.Add(item);
                return list;
            }
            return e.Deserialize(type);
        }
    }
}
