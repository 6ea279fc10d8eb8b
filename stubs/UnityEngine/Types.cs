// Stand-in for Unity's value types, static services (Random, Time, Application, Screen,
// PlayerPrefs, Debug, Resources), assets, IMGUI and Unity Analytics (events are printed): only
// the members the game calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 right => new Vector2(1, 0);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => a * d;
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public override string ToString() => $"({x:0.##}, {y:0.##})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Rect
    {
        public float width, height;
        /// <summary>
        /// The x and y arguments are dropped, unlike Unity's Rect, which keeps its position; only
        /// width and height can be read.
        /// </summary>
        public Rect(float x, float y, float width, float height) { this.width = width; this.height = height; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color red => new Color(1, 0, 0);
        public static Color magenta => new Color(1, 0, 1);
        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
        public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        public static bool operator !=(Color x, Color y) => !(x == y);
        public override string ToString() => $"RGBA({r:0.###}, {g:0.###}, {b:0.###}, {a:0.###})";
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Sign(float f) => f >= 0 ? 1f : -1f;
        public static int Clamp(int v, int min, int max) => Math.Max(min, Math.Min(max, v));
        public static float Clamp01(float v) => Math.Max(0f, Math.Min(1f, v));
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static int seed { set { rng = new System.Random(value); } }
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 1/60 s, whereas Unity measures the real length of each frame.
        /// </summary>
        public const float deltaTime = 1f / 60f;
        /// <summary>
        /// Advanced only by Player.Frame, by one deltaTime per frame, unlike Unity, where it
        /// follows real time.
        /// </summary>
        public static float realtimeSinceStartup { get; internal set; }
    }

    public static class Application
    {
        static readonly string folder = AppContext.BaseDirectory.TrimEnd('/');
        public static string dataPath => folder + "/Data";
        public static string persistentDataPath => Directory.CreateDirectory(folder + "/persistent").FullName;
        /// <summary>
        /// Fixed values: the stub always reports a mobile player outside the editor.
        /// </summary>
        public static bool isEditor => false;
        public static bool isMobilePlatform => true;
        /// <summary>
        /// Prints the address instead of opening it in a browser as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("open url: " + url);
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
    }

    // Written through to a file under persistentDataPath, so values survive a restart.
    public static class PlayerPrefs
    {
        static string file => Application.persistentDataPath + "/playerprefs.json";
        static Dictionary<string, string> values;
        static Dictionary<string, string> Values => values ??= File.Exists(file)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
            : new Dictionary<string, string>();

        static void Write() => File.WriteAllText(file, JsonSerializer.Serialize(Values));
        public static void SetString(string key, string value) { Values[key] = value; Write(); }
        public static string GetString(string key) => Values.TryGetValue(key, out var v) ? v : "";
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Write(); }
        public static void DeleteAll() { Values.Clear(); Write(); }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
        public static void LogException(Exception e) => Console.WriteLine("exception: " + e);
    }

    public class Texture2D : Object
    {
        internal byte[] pixels;
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new byte[width * height * 4]; }

        public byte[] EncodeToJPG()
        {
            var stream = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WriteJpg(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, 75);
            return stream.ToArray();
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// The rect and pivot are ignored; the sprite covers the whole texture and takes the
        /// texture's name.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture.name };
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// No sample data is kept; the clip holds only its name, and PlayOneShot below prints that
        /// name instead of playing a sound.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name };
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public void PlayOneShot(AudioClip clip) { if (!mute) Console.WriteLine("sound: " + clip.name); }
    }

    public class Material : Object
    {
        public Color color;
    }

    public static class Resources
    {
        // Reads Data/Resources/<path>.png or .jpg.
        public static T Load<T>(string path) where T : Object
        {
            var file = new[] { ".png", ".jpg" }.Select(e => Application.dataPath + "/Resources/" + path + e).FirstOrDefault(File.Exists);
            // Only Sprite can be loaded here; any other type gives null, whereas Unity's
            // Resources.Load returns assets of other types too.
            if (file == null || typeof(T) != typeof(Sprite)) return null;
            var image = StbImageSharp.ImageResult.FromMemory(File.ReadAllBytes(file), StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            var texture = new Texture2D(image.Width, image.Height) { name = Path.GetFileNameWithoutExtension(file), pixels = image.Data };
            return (T)(Object)Sprite.Create(texture, new Rect(0, 0, image.Width, image.Height), Vector2.zero);
        }
    }

    // IMGUI: a gui pass prints what it draws; a pressed label and a typed text answer once.
    public static class GUILayout
    {
        internal static bool printing;
        internal static string pressed, typed;

        static void Draw(string line) { if (printing) Console.WriteLine(line); }
        public static void Label(string text) => Draw(text);
        public static void Space(float pixels) => Draw("");

        public static bool Button(string text)
        {
            Draw("[" + text + "]");
            if (printing || pressed != text) return false;
            pressed = null;
            return true;
        }

        public static string TextField(string text)
        {
            if (!printing && typed != null) { text = typed; typed = null; }
            Draw("<" + text + ">");
            return text;
        }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData = null) =>
            Console.WriteLine("analytics: " + customEventName + (eventData == null ? "" : " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value))));
    }
}
