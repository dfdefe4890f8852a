// Stand-in for the engine (not Unity): time, input, screen, application, scenes, saved prefs, the log, camera and sound.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Engine.Write(LogType.Log, message);
        public static void LogWarning(object message) => Engine.Write(LogType.Warning, message);
        public static void LogError(object message) => Engine.Write(LogType.Error, message);
        /// <summary>
        /// Draws nothing in this stub; Unity draws the ray as a line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        public static float time => (float)Engine.time;
        public static float timeSinceLevelLoad => (float)Engine.levelTime;
    }

    /// <summary>
    /// Only None, L and S exist here, with Unity's codes; Unity's KeyCode lists every key.
    /// </summary>
    public enum KeyCode { None = 0, L = 108, S = 115 }

    public static class Input
    {
        internal static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        internal static void EndFrame()
        {
            Array.Clear(down, 0, 3);
            Array.Clear(up, 0, 3);
            keysDown.Clear();
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        /// <summary>
        /// The new size applies at once in this stub; Unity applies a resolution change only when
        /// the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Application
    {
        internal static readonly List<string> urls = new List<string>();
        public static string persistentDataPath { get; internal set; } = Path.Combine(Environment.CurrentDirectory, "userdata");
        public static bool isEditor { get; internal set; }
        public static int loadedLevel => Engine.loadedLevel;
        public static int levelCount => Engine.scenes.Count;
        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadLevel(int index) => Engine.pendingLoad = index;
        /// <summary>
        /// Only sets a flag here; Unity closes the player, and ignores the call in the editor.
        /// </summary>
        public static void Quit() => Engine.quit = true;
        /// <summary>
        /// Records and logs the URL instead of opening it; Unity hands the URL to the operating
        /// system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            urls.Add(url);
            Debug.Log("Opening " + url);
        }
    }

    /// <summary>Kept in a plain file under Application.persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string File => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null && loadedFrom == File) return values;
                loadedFrom = File;
                values = System.IO.File.Exists(File)
                    ? System.IO.File.ReadAllLines(File).Select(l => l.Split('\t')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
                    : new Dictionary<string, string>();
                return values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllLines(File, values.Select(p => p.Key + "\t" + p.Value));
        }

        static string Get(string key) => Values.TryGetValue(key, out var v) ? v : null;

        public static int GetInt(string key) => int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : 0;
        public static float GetFloat(string key) => float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : 0;
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll()
        {
            Values.Clear();
            if (System.IO.File.Exists(File)) System.IO.File.Delete(File);
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public static Camera main => Engine.MainCamera();

        float UnitsPerPixel => 2 * orthographicSize / Screen.height;

        /// <summary>
        /// Treats the camera as orthographic and unrotated; Unity's version uses the camera's
        /// actual projection and rotation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var c = transform.position;
            return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        /// <summary>
        /// channels and stream are ignored here; Unity's Create uses them to shape the clip's data.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }

    /// <summary>Nothing is heard: each play is recorded in <see cref="Played"/>.</summary>
    public class AudioSource : Behaviour
    {
        internal static readonly List<string> played = new List<string>();
        public static IReadOnlyList<string> Played => played;
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool playOnAwake = true;

        void OnEnable()
        {
            if (playOnAwake && clip != null) Play();
        }

        public void Play() => played.Add(clip == null ? "" : clip.name);
        /// <summary>
        /// Does nothing here; Unity's Stop halts the clip that is playing.
        /// </summary>
        public void Stop() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.loadedLevel };
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex) =>
            Engine.scenes.TryGetValue(buildIndex, out var s) ? s.path : "";
    }
}
