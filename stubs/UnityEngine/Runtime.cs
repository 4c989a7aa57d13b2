// Stand-in for the Unity engine: time, input, screen, application settings, resources, the log,
// the yield instructions of coroutines and the scene manager. The host's part sets what a device
// would give (screen size, pointer, touches, language, data folder).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Time advances with the frames the host's part steps, never with the wall clock.</summary>
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time => (float)Engine.time;
        internal static int frameCount;
    }

    /// <summary>Logs to the console (standard error) and keeps every line for the host's part to read.</summary>
    public static class Debug
    {
        public static readonly List<string> log = new List<string>();

        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        internal static void LogError(object message) => Write("Error: ", message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        static void Write(string kind, object message)
        {
            log.Add(kind + message);
            Console.Error.WriteLine(kind + message);
        }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>The host's part sets the pointer, the left button and this frame's touches.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseHeld;
        public static Touch[] touches = new Touch[0];
        static bool wasHeld;

        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        internal static bool GetMouseButtonDown(int button) => button == 0 && mouseHeld && !wasHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && !mouseHeld && wasHeld;

        internal static void EndFrame() => wasHeld = mouseHeld;

        internal static void Reset()
        {
            mousePosition = Vector3.zero;
            mouseHeld = wasHeld = false;
            touches = new Touch[0];
        }
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
    }

    public enum SystemLanguage { Basque, Catalan, English, French, German, Italian, Portuguese, Russian, Spanish }

    public static class Application
    {
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-stand-in");
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static string identifier = "com.example.app";

        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    /// <summary>Assets the host's part put in a folder, as Unity's Resources folders hold them.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>();

        public static void Add(string folder, Object asset)
        {
            if (!assets.ContainsKey(folder))
                assets[folder] = new List<Object>();
            assets[folder].Add(asset);
        }

        public static T[] LoadAll<T>(string path) where T : Object => assets.TryGetValue(path, out var list) ? list.OfType<T>().ToArray() : new T[0];
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    /// <summary>The engine times each wait from the moment it is yielded, so one can be shared.</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        internal readonly float time;
        public WaitForSecondsRealtime(float time) { this.time = time; }
        public override bool keepWaiting => false;
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waiting;
        internal double until;
        internal int frame;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool isDone;
        internal float progress;
        public bool allowSceneActivation = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>Runs the content the host's part registered under a scene's name, before the next frame.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Engine.QueueLoad(sceneName, mode, null);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            AsyncOperation op = new AsyncOperation();
            return Engine.QueueLoad(sceneName, mode, op) ? op : null;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            Engine.Unload(scene.name);
            return new AsyncOperation { isDone = true, progress = 1 };
        }

        public static Scene GetSceneByName(string name) => new Scene { name = name };
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
