// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement, UnityEngine.Audio): the
// application, saved preferences, the log, scenes, sound, renderers and the immediate-mode GUI. A
// plain replacement: sound is silent and nothing is drawn; the host prints what would be shown.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor, WindowsPlayer, Android, LinuxPlayer, OSXPlayer }

    /// <summary>The stand-in plays the player of the machine it runs on.</summary>
    public static class Application
    {
        public static event Action quitting;
        public static void Quit() => quitting?.Invoke();
        public static bool isEditor => false;
        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>A per-user folder, or the folder named by the PERSISTENT_DATA_PATH environment variable.</summary>
        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") is string path && path.Length > 0 ? path :
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
    }

    /// <summary>Kept in PlayerPrefs.txt under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, float> prefs;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, float> Prefs
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    prefs = !File.Exists(FilePath) ? new Dictionary<string, float>() : File.ReadAllLines(FilePath)
                        .Select(l => l.Split('=')).ToDictionary(p => p[0], p => float.Parse(p[1], CultureInfo.InvariantCulture));
                }
                return prefs;
            }
        }

        public static float GetFloat(string key, float defaultValue) => Prefs.TryGetValue(key, out float v) ? v : defaultValue;

        public static void SetFloat(string key, float value)
        {
            Prefs[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Prefs.Select(p => p.Key + "=" + p.Value.ToString("R", CultureInfo.InvariantCulture)));
        }
    }

    /// <summary>Appends to Player.log under persistentDataPath.</summary>
    public static class Debug
    {
        public static void Log(object message) => Write(message);
        public static void LogWarning(object message) => Write(message);

        static void Write(object message)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.AppendAllText(Path.Combine(Application.persistentDataPath, "Player.log"), message + Environment.NewLine);
        }
    }

    public class AsyncOperation
    {
        internal int scene;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>A silent clip of the given length.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Component
    {
        float sourceVolume = 1;
        double playedAt = double.NaN;

        public AudioClip clip;
        public float pitch = 1;
        public bool loop, playOnAwake = true;

        public float volume { get => sourceVolume; set => sourceVolume = Mathf.Clamp01(value); }

        public void Play() => playedAt = Time.real;

        /// <summary>Playing until the clip's length has passed in real time, or for ever when looping.</summary>
        public bool isPlaying => !double.IsNaN(playedAt) && (loop || Time.real - playedAt < clip.length);
    }

    public class Camera : Component
    {
        public Color backgroundColor;
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class MeshRenderer : Component
    {
        public Material material = new Material();
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Collider2D : Component { }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) => Engine.Label(text);
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    /// <summary>Reads a local file at once.</summary>
    public class WWW
    {
        public WWW(string url) { text = File.ReadAllText(url); }
        public bool isDone => true;
        public string text { get; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => Engine.SceneCount;
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };

        /// <summary>Switches at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);

        /// <summary>Progress rises over a few frames to 0.9, then the scene switches and the operation is done.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.LoadSceneAsync(sceneBuildIndex);
    }
}
