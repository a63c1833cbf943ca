// Stand-in for Unity's runtime services: Time, Application, Screen, Input (set by the host), an
// orthographic Camera, SpriteRenderer, the asset types, JsonUtility and the SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, Time, the mouse button edges and scene loads never change on their own: they
    /// move only through the internal Advance, NextFrame and ProcessPendingLoad calls.
    /// </summary>
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            deltaTime = dt;
            time += dt;
            frameCount++;
        }

        internal static void ResetTime()
        {
            time = 0;
            deltaTime = 0;
            frameCount = 0;
        }
    }

    /// <summary>persistentDataPath and streamingAssetsPath are settings the host may point elsewhere.</summary>
    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static bool isQuitting { get; internal set; }

        public static void Quit()
        {
            if (isQuitting) return;
            isQuitting = true;
            Engine.Quit();
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class Input
    {
        private static bool _pressed, _wasPressed, _down, _up;

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Only button 0 ever reports a press or release here, while Unity also reports buttons 1
        /// and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && _down;
        public static bool GetMouseButtonUp(int button) => button == 0 && _up;

        /// <summary>Host API: the pointer's screen position and button; edges show at the next frame.</summary>
        public static void SetMouse(Vector3 screenPosition, bool pressed)
        {
            mousePosition = screenPosition;
            _pressed = pressed;
        }

        internal static void NextFrame()
        {
            _down = _pressed && !_wasPressed;
            _up = !_pressed && _wasPressed;
            _wasPressed = _pressed;
        }

        internal static void ResetInput()
        {
            _pressed = _wasPressed = _down = _up = false;
            mousePosition = Vector3.zero;
        }
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        private float aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// The camera's rotation and projection mode are ignored, so it always maps as an unrotated
        /// orthographic view, while Unity's result follows the camera's rotation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
                c.y + (p.y / Screen.height - 0.5f) * 2f * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3(((w.x - c.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
                ((w.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height, w.z - c.z);
        }
    }

    public sealed class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    #region Assets
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    /// <summary>A blank sprite: only its name.</summary>
    public sealed class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    /// <summary>A silent clip: its name and a length.</summary>
    public sealed class AudioClip : Object
    {
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
        public float length { get; }
    }
    #endregion

    /// <summary>
    /// Unity's JsonUtility rules for what the save data holds: public and [SerializeField] fields of
    /// bools and bool arrays; a missing field keeps its value; bad JSON throws ArgumentException.
    /// </summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            if (obj == null) return string.Empty;
            StringBuilder sb = new StringBuilder();
            Write(sb, obj);
            return sb.ToString();
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            object obj = Activator.CreateInstance(type, true);
            JsonDocument doc;
            try
            {
                doc = JsonDocument.Parse(json);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
            if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
            Fill(doc.RootElement, obj);
            return obj;
        }

        private static IEnumerable<FieldInfo> Fields(Type t) =>
            t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => !f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null));

        private static void Fill(JsonElement e, object target)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (e.TryGetProperty(f.Name, out JsonElement v)) f.SetValue(target, Read(v, f.FieldType));
            }
        }

        /// <summary>
        /// Any type other than bool is read as an array of its element type, so numbers, strings
        /// and nested objects, which Unity's JsonUtility reads, are not handled here.
        /// </summary>
        private static object Read(JsonElement v, Type t)
        {
            try
            {
                if (t == typeof(bool)) return v.GetBoolean();
                Type et = t.GetElementType();
                JsonElement[] items = v.EnumerateArray().ToArray();
                Array arr = Array.CreateInstance(et, items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(Read(items[i], et), i);
                return arr;
            }
            catch (InvalidOperationException ex)
            {
                throw new ArgumentException("JSON value does not fit " + t.Name, ex);
            }
        }

        private static void Write(StringBuilder sb, object value)
        {
            switch (value)
            {
                case null: sb.Append("null"); return;
                case bool b: sb.Append(b ? "true" : "false"); return;
                case IEnumerable items:
                    sb.Append('[');
                    bool first = true;
                    foreach (object item in items)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        Write(sb, item);
                    }
                    sb.Append(']');
                    return;
            }
            sb.Append('{');
            bool firstField = true;
            foreach (FieldInfo f in Fields(value.GetType()))
            {
                if (!firstField) sb.Append(',');
                firstField = false;
                sb.Append('"').Append(f.Name).Append("\":");
                Write(sb, f.GetValue(value));
            }
            sb.Append('}');
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(int handle) { this.handle = handle; }
        public int handle { get; }
        public string name => SceneManager.NameOf(handle);
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    /// <summary>
    /// Scenes are not written: the host's sceneBuilder builds a scene's roots when it loads. A load
    /// happens at the end of the frame: the old scene's roots (not those kept by DontDestroyOnLoad)
    /// are destroyed, the new scene becomes active and is built.
    /// </summary>
    public static class SceneManager
    {
        internal const int DontDestroyHandle = -1;
        private static readonly List<string> _names = new List<string>();
        private static string _pending;
        private static AsyncOperation _pendingOp;

        public static Action<string> sceneBuilder;

        internal static int ActiveHandle { get; private set; }

        internal static string NameOf(int handle) => handle == DontDestroyHandle ? "DontDestroyOnLoad" : handle > 0 && handle <= _names.Count ? _names[handle - 1] : string.Empty;

        public static Scene GetActiveScene() => new Scene(ActiveHandle);

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);

        /// <summary>
        /// Any name is accepted and the operation offers only isDone, while Unity logs an error for
        /// a scene that is not in the build settings and also offers progress and
        /// allowSceneActivation.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            _pending = sceneName;
            _pendingOp = new AsyncOperation();
            return _pendingOp;
        }

        internal static void ProcessPendingLoad()
        {
            if (_pending == null) return;
            string sceneName = _pending;
            AsyncOperation op = _pendingOp;
            _pending = null;
            foreach (GameObject root in Engine.RootObjects.Where(r => r.sceneHandle != DontDestroyHandle)) Engine.DestroyNow(root);
            _names.Add(sceneName);
            ActiveHandle = _names.Count;
            sceneBuilder?.Invoke(sceneName);
            op.isDone = true;
        }

        internal static void ResetScenes()
        {
            _pending = null;
            ActiveHandle = 0;
        }
    }
}
