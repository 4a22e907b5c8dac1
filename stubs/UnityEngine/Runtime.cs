// Stand-in for UnityEngine's Time, Input, Debug, Application, Screen, Resources, SceneManager and inspector attributes, plus UnityHost: the stand-in-only driver the host uses to load scenes, run frames and set input.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Time, Input, Debug and other static Unity services are imitated here for a host, which uses
    /// UnityHost to set keys, axes and resources, collect logged errors, and run frames and scene
    /// loads.
    /// </summary>
    public static class Time
    {
        internal static bool inFixedStep;
        static float frameDelta;
        static float scale = 1f;

        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get => scale;
            set => scale = Math.Max(0f, value);
        }

        internal static void BeginFrame()
        {
            frameCount++;
            // Each frame is a fixed 1/60 s, where Unity measures real frame time.
            unscaledDeltaTime = 1f / 60f;
            frameDelta = unscaledDeltaTime * scale;
            time += frameDelta;
            unscaledTime += unscaledDeltaTime;
        }

        internal static void Reset()
        {
            frameDelta = 0;
            scale = 1f;
            time = unscaledTime = 0;
            frameCount = 0;
            inFixedStep = false;
        }
    }

    /// <summary>Keys go by Unity's names ("a", "space", "escape", "0", "mouse 0"); the host sets them.</summary>
    public static class Input
    {
        internal static readonly HashSet<string> held = new HashSet<string>();
        internal static readonly HashSet<string> taps = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<string> now = new HashSet<string>();
        static HashSet<string> before = new HashSet<string>();

        internal static void BeginFrame()
        {
            now = new HashSet<string>(held);
            now.UnionWith(taps);
            taps.Clear();
        }

        internal static void EndFrame() => before = now;

        internal static void Reset()
        {
            held.Clear();
            taps.Clear();
            axes.Clear();
            now = new HashSet<string>();
            before = new HashSet<string>();
        }

        public static bool anyKey => now.Count > 0;
        public static bool anyKeyDown => !before.IsSupersetOf(now);

        public static bool GetKey(string name) => now.Contains(name);
        public static bool GetKeyDown(string name) => now.Contains(name) && !before.Contains(name);
        public static bool GetKeyUp(string name) => !now.Contains(name) && before.Contains(name);
        /// <summary>
        /// Any button name is read as a key name, unlike Unity, which looks buttons up among its
        /// Input Manager's virtual buttons.
        /// </summary>
        public static bool GetButtonDown(string name) => GetKeyDown(name);
        /// <summary>
        /// An axis the host never set gives 0 here, where Unity throws for an axis that is not
        /// defined.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
    }

    public static class Debug
    {
        public static void Log(object message) => UnityHost.Write("Log", message);
        public static void LogWarning(object message) => UnityHost.Write("Warning", message);
        public static void LogError(object message) => UnityHost.Write("Error", message);
        public static void LogException(Exception exception) => UnityHost.Write("Exception", exception);
        /// <summary>
        /// Nothing is drawn, unlike Unity, which draws in the scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    public static class Application
    {
        /// <summary>
        /// This is true even outside play mode, unlike Unity.
        /// </summary>
        public static bool isPlaying => true;

        public static void Quit() => UnityHost.QuitRequested = true;
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>();

        /// <summary>
        /// Only assets added under exactly this path are returned, where Unity loads everything in
        /// that Resources folder.
        /// </summary>
        public static Object[] LoadAll(string path) => assets.TryGetValue(path, out var l) ? l.ToArray() : new Object[0];

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path).OfType<T>().ToArray();
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute() { }
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class SelectionBaseAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }

    /// <summary>
    /// Stand-in only: what the Unity player does for a game. The host registers scene builders,
    /// loads a scene, runs frames and sets the input the frames read.
    /// </summary>
    public static class UnityHost
    {
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        /// <summary>Every error and exception logged since the last Reset.</summary>
        public static readonly List<string> Errors = new List<string>();

        /// <summary>Log lines go to this writer (null: none).</summary>
        public static Action<string> LogWriter = Console.Error.WriteLine;

        public static bool QuitRequested { get; internal set; }

        public static void RegisterScene(string name, Action builder) => scenes[name] = builder;

        /// <summary>Loads a scene at once: what a scene load at the end of a frame does.</summary>
        public static void LoadScene(string name) => Engine.LoadSceneNow(name);

        /// <summary>Creates objects as a scene file would: Awake runs once the builder returns.</summary>
        public static void Build(Action builder)
        {
            Engine.BeginDefer();
            try
            {
                builder();
            }
            finally
            {
                Engine.EndDefer();
            }
        }

        public static void Frame() => Engine.RunFrame();

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++) Engine.RunFrame();
        }

        public static void Seconds(float seconds) => Frames((int)Math.Ceiling(seconds * 60f - 1e-3f));

        public static void Hold(string key) => Input.held.Add(key);

        public static void Release(string key) => Input.held.Remove(key);

        /// <summary>The key is down for the next frame only.</summary>
        public static void Tap(string key) => Input.taps.Add(key);

        public static void SetAxis(string name, float value) => Input.axes[name] = value;

        public static void AddResource(string path, Object asset)
        {
            if (!Resources.assets.TryGetValue(path, out var list)) Resources.assets[path] = list = new List<Object>();
            list.Add(asset);
        }

        /// <summary>Sends an animation event, as a clip playing on the animator's object would.</summary>
        public static void AnimationEvent(GameObject animatorObject, string function) => animatorObject.SendMessage(function, SendMessageOptions.DontRequireReceiver);

        public static void AnimationEvent(GameObject animatorObject, string function, object argument) => animatorObject.SendMessage(function, argument, SendMessageOptions.DontRequireReceiver);

        /// <summary>Destroys everything and clears time, input, physics settings and the log.</summary>
        public static void Reset()
        {
            Engine.Reset();
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            Resources.assets.Clear();
            scenes.Clear();
            Errors.Clear();
            QuitRequested = false;
            SceneManagement.SceneManager.activeScene = new SceneManagement.Scene("");
            Random.InitState(0);
        }

        internal static void Write(string kind, object message)
        {
            string line = kind + ": " + message;
            if (kind == "Error" || kind == "Exception") Errors.Add(line);
            LogWriter?.Invoke(line);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(string name) { this.name = name; }

        public string name { get; }
    }

    public static class SceneManager
    {
        internal static Scene activeScene = new Scene("");

        public static Scene GetActiveScene() => activeScene;

        /// <summary>Takes effect at the end of the frame, as in the engine.</summary>
        public static void LoadScene(string sceneName)
        {
            // Outside a frame the scene loads at once, where Unity always waits for the next
            // frame.
            if (Engine.inFrame) Engine.pendingScene = sceneName;
            else Engine.LoadSceneNow(sceneName);
        }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}
