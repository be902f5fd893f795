// Stand-in for the Unity engine's value types, assets and device services. Device effects
// (sound, vibration, pages, logs) are printed as lines through EngineHost.Output.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", x, y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        /// <summary>
        /// Two vectors count as equal when their squared distance is below 1e-9, a looser bound
        /// than Unity's, which compares it with the square of 1e-5.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).x * (a - b).x + (a - b).y * (a - b).y + (a - b).z * (a - b).z < 1e-9f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override bool Equals(object o) { return o is Vector3 v && v == this; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z); }
    }

    public struct Quaternion
    {
        /// <summary>
        /// This struct has no components, so identity here is an empty value, unlike Unity's
        /// identity rotation with w equal to 1.
        /// </summary>
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "(x:{0:0.####}, y:{1:0.####}, w:{2}, h:{3})", x, y, width, height); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public override string ToString()
        {
            // Prints a '#' and then the four channels as two-digit lowercase hex bytes, so white
            // gives "#ffffffff", where Unity writes RGBA with decimal channel values.
            return "#" + string.Concat(Array.ConvertAll(new[] { r, g, b, a }, c => ((int)Math.Round(c * 255)).ToString("x2")));
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    /// <summary>A blank placeholder image: only its name and size.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public override string ToString() { return name + " " + width + "x" + height; }
    }

    /// <summary>A blank placeholder sprite with a name.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
        /// <summary>
        /// The rect and pivot are ignored and the sprite takes only the texture's name, whereas
        /// Unity cuts the sprite from that rect around that pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite(texture.name);
        }
    }

    /// <summary>A blank placeholder sound with a name.</summary>
    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip sound) { EngineHost.Device("[sound] " + (sound == null ? "(no clip)" : sound.name)); }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Logger
    {
        public bool logEnabled = true;
        public void Log(object message) { if (logEnabled) EngineHost.Device("[log] " + message); }
        public void Log(string tag, object message) { if (logEnabled) EngineHost.Device("[log] " + tag + ": " + message); }
        public void LogError(string tag, object message) { if (logEnabled) EngineHost.Device("[error] " + tag + ": " + message); }
    }

    public static class Debug
    {
        public static readonly Logger unityLogger = new Logger();
        public static void Log(object message) { unityLogger.Log(message); }
        public static void LogError(object message) { if (unityLogger.logEnabled) EngineHost.Device("[error] " + message); }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here and 720 by 1280 until set; in Unity these are read-only and give the real
        /// screen size.
        /// </summary>
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed string here, where Unity reads the device's model.
        /// </summary>
        public static string deviceModel { get { return "StandIn-Phone"; } }
        public static string deviceName { get { return "standin"; } }
    }

    public static class Application
    {
        public static string identifier { get { return "com.standin.picturepuzzle"; } }
        public static string version { get { return "1.0.3"; } }
        public static void OpenURL(string url) { EngineHost.Device("[open url] " + url); }

        public static void LoadLevel(string name)
        {
            int index = EngineHost.SceneIndex(name);
            if (index < 0)
                EngineHost.Device("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            else
                EngineHost.RequestScene(index);
        }
    }

    public static class Handheld
    {
        public static void Vibrate() { EngineHost.Device("[vibrate]"); }
    }

    /// <summary>Stored values, kept in memory for the life of the process.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        internal static void DeleteAll() { values.Clear(); }
    }

    /// <summary>Immediate-mode buttons: a button is pressed on the frame after the host taps its label.</summary>
    public static class GUI
    {
        private static readonly HashSet<string> tapped = new HashSet<string>();
        private static HashSet<string> pressing = new HashSet<string>();
        public static List<string> Labels { get; private set; } = new List<string>();
        private static List<string> drawing = new List<string>();

        public static bool Button(Rect position, string text)
        {
            drawing.Add(text);
            return pressing.Remove(text);
        }

        public static void Tap(string label) { tapped.Add(label); }
        internal static void BeginFrame() { pressing = new HashSet<string>(tapped); tapped.Clear(); drawing = new List<string>(); }
        internal static void EndFrame() { Labels = drawing; }
        internal static void Reset() { tapped.Clear(); pressing.Clear(); Labels = new List<string>(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return EngineHost.RequestScene(sceneBuildIndex); }
    }
}
