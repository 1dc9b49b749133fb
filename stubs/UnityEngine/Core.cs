// Stand-in for UnityEngine's static services: Time (simulated), Debug (standard output), Application
// (scene loads, OpenURL printed), Screen, Input (touches and mouse fed by the host), LayerMask,
// Resources (TextAssets from Resources/ beside the program, blank placeholders otherwise) and the
// inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get { return Engine.FrameStep; } }
        public static float fixedDeltaTime { get { return Engine.FrameStep; } }
        public static float realtimeSinceStartup { get { return time; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public enum RuntimePlatform { WindowsPlayer = 2, LinuxPlayer = 13, Android = 11 }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
        public static void LoadLevel(string name) { Engine.Load(name, false, false); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.Load(name, false, true); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.Load(name, true, true); }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen
    {
        public static int width { get; private set; } = 720;
        public static int height { get; private set; } = 1280;
        public static int sleepTimeout;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { Space = 32 }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static Touch[] current = new Touch[0];
        internal static bool mouseDown, mouseUp;
        public static Vector3 mousePosition { get; internal set; }
        public static bool multiTouchEnabled;
        public static Touch[] touches { get { return current; } }
        public static int touchCount { get { return current.Length; } }
        public static Touch GetTouch(int index) { return current[index]; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
        public static bool GetKeyDown(KeyCode key) { return false; }

        static readonly Queue<Action> frames = new Queue<Action>();
        /// <summary>Host side: the next frame's input, set before the frame runs.</summary>
        internal static void Next()
        {
            current = new Touch[0]; mouseDown = mouseUp = false;
            if (frames.Count > 0) frames.Dequeue()();
        }

        /// <summary>Host side: a one-finger swipe from the screen's centre by delta, over three frames.</summary>
        public static void Swipe(Vector2 delta)
        {
            Vector2 start = new Vector2(Screen.width / 2f, Screen.height / 2f);
            frames.Enqueue(() => current = new[] { new Touch { position = start, phase = TouchPhase.Began } });
            frames.Enqueue(() => current = new[] { new Touch { position = start + delta, phase = TouchPhase.Moved } });
            frames.Enqueue(() => current = new[] { new Touch { position = start + delta, phase = TouchPhase.Ended } });
        }

        /// <summary>Host side: a mouse drag from one screen point to another (press, move, release).</summary>
        public static void Drag(Vector2 from, Vector2 to)
        {
            frames.Enqueue(() => { mousePosition = from; mouseDown = true; });
            frames.Enqueue(() => mousePosition = to);
            frames.Enqueue(() => { mousePosition = to; mouseUp = true; });
        }
    }

    public static class LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "UI", 5 }, { "Magnet", 27 }, { "WaitingHero", 28 }, { "Wall", 29 }, { "Monster", 30 }, { "Hero", 31 }
        };
        public static int NameToLayer(string layerName) { return layers.TryGetValue(layerName, out int l) ? l : -1; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>The folder that stands for the project's Resources; beside the program by default.</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) { return Load<TextAsset>(path); }
        public static T Load<T>(string path) where T : Object, new()
        {
            if (typeof(T) == typeof(TextAsset))
            {
                foreach (string ext in new[] { ".json", ".txt", ".bytes", "" })
                {
                    string file = Path.Combine(Root, path + ext);
                    if (File.Exists(file)) return (T)(Object)new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
                }
                return null;
            }
            return new T { name = Path.GetFileName(path) };
        }
    }
}
