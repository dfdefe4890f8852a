// Stand-in for the engine (not Unity): the host's side that the engine's player does around the game's scripts —
// scenes built in code, prefabs, the frame clock, the mouse and keys, the data path and the log.
using System;
using System.Collections.Generic;
using System.Linq;
using Steamworks;
using UnityEngine.Analytics;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Print the log to the console as it is written.</summary>
        public static bool Echo = true;
        /// <summary>Unscaled seconds per frame.</summary>
        public static float FrameSeconds = 0.02f;

        /// <summary>Registers a scene builder under a build index, with the path "Assets/Scenes/&lt;name&gt;.unity".</summary>
        public static void RegisterScene(int buildIndex, string name, Action build) =>
            Engine.scenes[buildIndex] = ("Assets/Scenes/" + name + ".unity", build);

        /// <summary>A prefab: built outside the scene, it gets no messages, is found by no search and outlives scene loads.</summary>
        public static GameObject MakePrefab(string name, Action<GameObject> build)
        {
            bool was = Engine.makingPrefab;
            Engine.makingPrefab = true;
            try
            {
                var go = new GameObject(name);
                build(go);
                return go;
            }
            finally { Engine.makingPrefab = was; }
        }

        /// <summary>Loads a scene at once (Application.LoadLevel waits for the end of the frame).</summary>
        public static void LoadScene(int buildIndex) => Engine.Load(buildIndex);

        public static void RunFrame() => Engine.Frame(FrameSeconds);
        public static void RunFrames(int frames)
        {
            for (int i = 0; i < frames; i++) RunFrame();
        }
        public static void RunSeconds(float seconds) => RunFrames((int)Math.Ceiling(seconds / FrameSeconds - 1e-6));
        /// <summary>Runs frames until the condition holds or the time is up; tells which.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            for (float t = 0; t < maxSeconds; t += FrameSeconds)
            {
                if (condition()) return true;
                RunFrame();
            }
            return condition();
        }

        public static void SetMouseWorld(Vector2 position) => Input.mousePosition = (Vector2)Camera.main.WorldToScreenPoint(position);
        public static void Press(int button)
        {
            Input.held[button] = true;
            Input.down[button] = true;
        }
        public static void Release(int button)
        {
            Input.held[button] = false;
            Input.up[button] = true;
        }
        public static void PressKey(KeyCode key) => Input.keysDown.Add(key);

        /// <summary>Moves the mouse to a world point and clicks the left button there.</summary>
        public static void Click(Vector2 world)
        {
            SetMouseWorld(world);
            RunFrame();
            Press(0);
            RunFrame();
            Release(0);
            RunFrame();
        }

        /// <summary>Presses at one world point, moves to another and holds there a while, then releases.</summary>
        public static void Drag(Vector2 from, Vector2 to, float holdSeconds = 0.5f)
        {
            SetMouseWorld(from);
            RunFrame();
            Press(0);
            RunFrame();
            SetMouseWorld(to);
            RunSeconds(holdSeconds);
            Release(0);
            RunFrame();
        }

        public static string DataPath { get => Application.persistentDataPath; set => Application.persistentDataPath = value; }
        public static bool IsEditor { get => Application.isEditor; set => Application.isEditor = value; }
        public static bool QuitRequested => Engine.quit;
        public static IReadOnlyList<string> OpenedUrls => Application.urls;
        public static IReadOnlyList<(LogType type, string message)> Log => Engine.log;
        public static IEnumerable<string> Errors =>
            Engine.log.Where(l => l.type == LogType.Error || l.type == LogType.Exception).Select(l => l.message);

        /// <summary>Forgets every scene, object, prefab, record and setting of the stand-in (the game's own statics stay).</summary>
        public static void Reset()
        {
            Engine.Reset();
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
            Input.mousePosition = Vector3.zero;
            Array.Clear(Input.held, 0, 3);
            Input.EndFrame();
            Screen.SetResolution(1920, 1080, true);
            AudioListener.volume = 1;
            AudioSource.played.Clear();
            Application.urls.Clear();
            Application.isEditor = false;
            SteamUserStats.set.Clear();
            SteamUserStats.stored.Clear();
            AnalyticsEvent.sent.Clear();
        }
    }
}
