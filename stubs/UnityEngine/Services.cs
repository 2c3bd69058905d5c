// Stand-in for the Unity engine's assets and services (Resources, TextAsset, Material, Renderer,
// ParticleSystem, Sprite, PlayerPrefs, Input, Application, Time, SerializeField, WaitForSeconds):
// the members the game's scripts call, doing their work in memory with nothing drawn.
using System.Diagnostics;
using System.Globalization;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float unscaledDeltaTime;
        public static float timeScale = 1f;
        public static float realtimeSinceStartup { get { return (float)(DateTime.Now - Process.GetCurrentProcess().StartTime).TotalSeconds; } }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Vector2> Offsets = new Dictionary<string, Vector2>();

        public void SetTextureOffset(string name, Vector2 value)
        {
            Offsets[name] = value;
        }

        public Vector2 GetTextureOffset(string name)
        {
            return Offsets.TryGetValue(name, out Vector2 value) ? value : Vector2.zero;
        }
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = new Material[0];
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    /// <summary>
    /// Prefabs and materials are the ones the host registered under their paths; a text asset is
    /// read from the Resources folder copied beside the build.
    /// </summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

        /// <summary>
        /// Not a Unity API: the host's way to hand in an asset. A registered GameObject leaves the
        /// scene, as a prefab is not part of it.
        /// </summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject prefab)
                Engine.Roots.Remove(prefab);
            Assets[path] = asset;
        }

        public static Object Load(string path)
        {
            if (Assets.TryGetValue(path, out Object asset))
                return asset;

            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            if (!Directory.Exists(folder))
                return null;
            foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
                return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            return null;
        }
    }

    /// <summary>
    /// Kept in memory for the run of the program.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> Values = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
        }
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        /// <summary>
        /// Not a Unity API: the keys the host holds down this frame.
        /// </summary>
        public static readonly HashSet<KeyCode> HeldKeys = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key)
        {
            return HeldKeys.Contains(key);
        }
    }

    public enum RuntimePlatform
    {
        Android
    }

    public enum SystemLanguage
    {
        English,
        Korean
    }

    public static class Application
    {
        // The game is made for Android.
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static SystemLanguage systemLanguage
        {
            get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ko" ? SystemLanguage.Korean : SystemLanguage.English; }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("[OpenURL] " + url);
        }
    }
}
