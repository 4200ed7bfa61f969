// Stand-in for the Unity engine: time, input, cursor, camera, console, files, attributes and scenes (no Unity code).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
        /// <summary>
        /// Outside FixedUpdate this stub always gives 1/60, whereas Unity's deltaTime measures how
        /// long the last frame took.
        /// </summary>
        public static float deltaTime => Engine.inFixed ? fixedDeltaTime : 1f / 60;
        public static float time => (float)Engine.time;
    }

    public enum KeyCode
    {
        None, B, C, F3, LeftShift,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Mouse0, Mouse1, Mouse2
    }

    // Buttons and keys are held by name (keys by their KeyCode name); Down and Up last one frame.
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static void Hold(string name) { if (held.Add(name)) down.Add(name); }
        public static void Release(string name) { if (held.Remove(name)) up.Add(name); }
        public static void SetAxis(string name, float value) => axes[name] = value;

        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0;
        public static bool GetButton(string name) => held.Contains(name);
        public static bool GetButtonDown(string name) => down.Contains(name);
        public static bool GetKey(KeyCode key) => held.Contains(key.ToString());
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
        public static bool GetKeyUp(KeyCode key) => up.Contains(key.ToString());
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        internal static void EndFrame() { down.Clear(); up.Clear(); }
        internal static void Reset() { held.Clear(); EndFrame(); axes.Clear(); }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                // This stub returns the first enabled camera on an active object, with no tag
                // check, whereas Unity's Camera.main only considers cameras tagged MainCamera.
                foreach (var c in Engine.comps)
                    if (c is Camera cam && cam.enabled && !cam.destroyed && cam.gameObject.activeInHierarchy) return cam;
                return null;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// The body is empty, so nothing is removed, unlike Unity, which deletes every stored key
        /// and value.
        /// </summary>
        public static void DeleteAll() { }
    }

    public static class SystemInfo
    {
        public static int processorCount = Environment.ProcessorCount;
    }

    public static class Application
    {
        public static string dataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string persistentDataPath = dataPath;
        public static void Quit() => Engine.RequestQuit();
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        // Text files under dataPath/Resources/path, sorted by file name.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Application.dataPath, "Resources", path);
            if (typeof(T) != typeof(TextAsset) || !Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(Path.GetFileName, StringComparer.Ordinal)
                .Select(f => (T)(Object)new TextAsset(File.ReadAllText(f)) { name = Path.GetFileNameWithoutExtension(f) })
                .ToArray();
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspectorAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex);
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
    }
}
