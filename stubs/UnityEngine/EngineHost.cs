// Stand-in for the engine (UnityEngine): the frame loop, time, level loading, input, the log and
// saved preferences, plain and in memory. EngineHost is the host's part that the engine itself
// would play: a program steps the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public static class EngineHost {
        public static float frameStep = 0.05f;
        internal static List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();

        /// <summary>
        /// One frame: time moves on, a pending level load finishes, playing audio and animations
        /// move on, then scripts get Start, Update, their coroutines and OnGUI.
        /// </summary>
        public static void Step() {
            Time.frameCount++;
            Time.deltaTime = frameStep;
            Time.time += frameStep;
            // This stub advances realtimeSinceStartup by the fixed frame step, while Unity follows
            // the wall clock, so it keeps running during pauses and slow frames.
            Time.realtimeSinceStartup += frameStep;
            Input.NextFrame();
            Application.FinishLoad();
            foreach (var source in Object.FindObjectsOfType<AudioSource>()) {
                source.Advance(frameStep);
            }
            foreach (var animation in Object.FindObjectsOfType<Animation>()) {
                animation.Advance(frameStep);
            }
            var scripts = Object.FindObjectsOfType<MonoBehaviour>();
            // Routines started during this frame first resume at the next one.
            var routines = coroutines.ToList();
            foreach (var script in scripts.Where(s => s.Running() && !s.started)) {
                script.started = true;
                Object.Message(script, "Start");
            }
            Send(scripts, "Update");
            foreach (var routine in routines) {
                if (routine.Key.destroyed || !routine.Value.MoveNext()) {
                    coroutines.Remove(routine);
                }
            }
            Send(scripts, "OnGUI");
        }

        static void Send(MonoBehaviour[] scripts, string message) {
            foreach (var script in scripts) {
                if (script.Running()) {
                    Object.Message(script, message);
                }
            }
        }

        /// <summary>
        /// A clean world: no objects, no saved preferences, time, input, level, fog and GUI at their start.
        /// </summary>
        public static void Reset() {
            foreach (var obj in Object.FindObjectsOfType<Object>()) {
                obj.destroyed = true;
            }
            GameObject.live.Clear();
            coroutines.Clear();
            Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0;
            Time.frameCount = 0;
            Application.Reset();
            Input.Reset();
            PlayerPrefs.DeleteAll();
            RenderSettings.fog = false;
            RenderSettings.fogStartDistance = RenderSettings.fogEndDistance = 0;
            GUI.matrix = default(Matrix4x4);
        }
    }

    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public class AsyncOperation {
        public bool isDone { get; internal set; }
    }

    public class WaitForEndOfFrame {
    }

    public static class Application {
        /// <summary>Set by the host for the device it stands for.</summary>
        public static RuntimePlatform platform;
        static AsyncOperation pendingLoad;
        static string pendingLevel;

        public static string loadedLevelName { get; private set; } = "";
        public static bool isLoadingLevel { get { return pendingLoad != null; } }

        public static void LoadLevel(string name) {
            LoadLevelAsync(name);
        }

        /// <summary>The load finishes at the next frame.</summary>
        public static AsyncOperation LoadLevelAsync(string name) {
            pendingLevel = name;
            pendingLoad = new AsyncOperation();
            return pendingLoad;
        }

        internal static void FinishLoad() {
            if (pendingLoad == null) {
                return;
            }
            // Finishing a load here only changes the level name and sends OnLevelWasLoaded; every
            // existing object stays. Unity instead destroys the previous scene's objects unless
            // they are marked with DontDestroyOnLoad.
            loadedLevelName = pendingLevel;
            pendingLoad.isDone = true;
            pendingLoad = null;
            foreach (var script in Object.FindObjectsOfType<MonoBehaviour>()) {
                Object.Message(script, "OnLevelWasLoaded");
            }
        }

        internal static void Reset() {
            platform = RuntimePlatform.LinuxPlayer;
            pendingLoad = null;
            loadedLevelName = "";
        }
    }

    public static class Input {
        public static Vector3 mousePosition;
        /// <summary>Set by the host: whether the user holds mouse button 0 from the next frame on.</summary>
        public static bool holdingButton;
        static bool held, heldLastFrame;

        public static bool GetMouseButton(int button) {
            // In this stub only button 0 can ever be held, so buttons 1 and 2 always read false,
            // whereas Unity reports the right and middle buttons too.
            return button == 0 && held;
        }

        public static bool GetMouseButtonDown(int button) {
            return GetMouseButton(button) && !heldLastFrame;
        }

        public static bool GetMouseButtonUp(int button) {
            return button == 0 && !held && heldLastFrame;
        }

        internal static void NextFrame() {
            heldLastFrame = held;
            held = holdingButton;
        }

        internal static void Reset() {
            mousePosition = Vector3.zero;
            holdingButton = held = heldLastFrame = false;
        }
    }

    public static class Debug {
        public static void Log(object message) {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message) {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message) {
            Console.WriteLine("Error: " + message);
        }

        public static void Break() {
            Console.WriteLine("Debug.Break: the engine would pause here.");
        }
    }

    public static class PlayerPrefs {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue) {
            object value;
            return values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static void SetInt(string key, int value) {
            values[key] = value;
        }

        public static string GetString(string key) {
            object value;
            return values.TryGetValue(key, out value) ? value as string ?? "" : "";
        }

        public static void SetString(string key, string value) {
            values[key] = value;
        }

        public static bool HasKey(string key) {
            return values.ContainsKey(key);
        }

        public static void DeleteAll() {
            values.Clear();
        }
    }
}
