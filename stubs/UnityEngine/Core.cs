// Stand-in for the Unity engine's static services: Time, Debug, Application, Screen, Input (touches
// and keys given by the host), PlayerPrefs (a file in the data folder), JsonUtility (over
// System.Text.Json), Resources (what the host registered), scenes and UnityEvents.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime, unscaledDeltaTime, time, unscaledTime;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace); }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>The data folder: the setting GAME_DATA, else GameData in the working folder.</summary>
        public static string persistentDataPath
        {
            get { return Environment.GetEnvironmentVariable("GAME_DATA") is string d && d != "" ? d : Path.Combine(Directory.GetCurrentDirectory(), "GameData"); }
        }
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None, Escape, Space, Return }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly List<Touch> current = new List<Touch>();
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        public static int touchCount { get { return current.Count; } }
        public static Touch[] touches { get { return current.ToArray(); } }
        /// <summary>The mouse follows the first finger, as on a touch device.</summary>
        public static Vector3 mousePosition { get { return current.Count > 0 ? (Vector3)current[0].position : Vector3.zero; } }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && current.Any(t => t.phase == TouchPhase.Began); }
        public static bool GetMouseButton(int button) { return button == 0 && current.Count > 0 && current[0].phase != TouchPhase.Ended; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && current.Any(t => t.phase == TouchPhase.Ended); }
        public static float GetAxis(string axisName) { return 0f; }

        /// <summary>Host: a finger goes down, moves or lifts; it is seen by the next frame.</summary>
        public static void SimulateTouch(int fingerId, Vector2 position, TouchPhase phase)
        {
            int i = current.FindIndex(t => t.fingerId == fingerId);
            Vector2 old = i >= 0 ? current[i].position : position;
            Touch touch = new Touch { fingerId = fingerId, position = position, deltaPosition = position - old, phase = phase };
            if (i >= 0) current[i] = touch; else current.Add(touch);
        }
        /// <summary>Host: a key is released; GetKeyUp sees it during the next frame.</summary>
        public static void SimulateKeyUp(KeyCode key) { keysUp.Add(key); }

        internal static void EndFrame()
        {
            keysUp.Clear();
            current.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < current.Count; i++)
            {
                Touch t = current[i];
                t.phase = TouchPhase.Stationary;
                t.deltaPosition = Vector2.zero;
                current[i] = t;
            }
        }
    }

    /// <summary>Key-value settings kept in playerprefs.json in the data folder, written on each change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                return values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
        public static void SetString(string key, string value) { Set(key, value); }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void Save() { }
    }

    /// <summary>Public and [SerializeField] fields, as Unity serializes them; bad JSON throws ArgumentException.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { SerializedFields } }
        };

        static void SerializedFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            foreach (FieldInfo f in info.Type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                p.Get = f.GetValue;
                p.Set = f.SetValue;
                info.Properties.Add(p);
            }
        }

        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static T FromJson<T>(string json)
        {
            try { return JsonSerializer.Deserialize<T>(json, options); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        /// <summary>Host: makes an asset loadable under a path.</summary>
        public static void Register(string path, Object asset) { assets[path] = asset; }
        public static Object Load(string path) { return assets.TryGetValue(path, out Object o) ? o : null; }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get { return "Scene" + buildIndex; } }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static int sceneCountInBuildSettings { get { return Engine.BuildSettings.Count; } }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.LoadScene(sceneBuildIndex); }

        internal static void RaiseLoaded(int index)
        {
            if (sceneLoaded == null) return;
            foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
            {
                try { handler(new Scene { buildIndex = index }, LoadSceneMode.Single); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>Listeners in call order; a copy made by Instantiate points listeners on copied objects at the copies.</summary>
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> listeners = new List<Delegate>();

        protected void InvokeAll(params object[] args)
        {
            foreach (Delegate d in listeners.ToArray())
            {
                try { d.DynamicInvoke(args); }
                catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }

        internal UnityEventBase CopyFor(Dictionary<Object, Object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (Delegate d in listeners)
                copy.listeners.Add(d.Target is Object o && map.TryGetValue(o, out Object mapped) ? Delegate.CreateDelegate(d.GetType(), mapped, d.Method) : d);
            return copy;
        }

    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { InvokeAll(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { InvokeAll(arg0); }
    }
}
