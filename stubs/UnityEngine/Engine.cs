// Stand-in for the Unity engine, not the engine: play mode and quit, Resources, Debug, PlayerPrefs in
// memory, Random, Mathf, the inspector attributes and UnityEvent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public static class Application {
        // The setter is the host's part: it enters or leaves play.
        public static bool isPlaying { get; set; }

        // Sends OnApplicationQuit to the living scripts.
        public static void Quit() {
            // Sends the message at once and returns with isPlaying unchanged; in a built player,
            // Unity's Quit ends the application instead.
            foreach (MonoBehaviour m in Object.living.OfType<MonoBehaviour>().ToArray()) Object.Send(m, "OnApplicationQuit");
        }
    }

    public static class Resources {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>
        /// The host's part: places an asset at a Resources path, out of memory until it is loaded.
        /// </summary>
        public static void Place(string path, Object asset) {
            assets[path] = asset;
            Object.living.Remove(asset);
        }

        public static T Load<T>(string path) where T : Object {
            if (!assets.TryGetValue(path, out Object a) || !(a is T t)) return null;

            Object.living.Add(a);

            return t;
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object {
            return Object.living.OfType<T>().ToArray();
        }

        public static void UnloadAsset(Object assetToUnload) {
            Object.living.Remove(assetToUnload);
        }
    }

    public static class Debug {
        public static void Log(object message) {
            System.Console.WriteLine(message);
        }

        public static void LogError(object message) {
            System.Console.WriteLine("Error: " + message);
        }
    }

    public static class PlayerPrefs {
        private static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) {
            return prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static void SetInt(string key, int value) {
            prefs[key] = value;
        }

        public static string GetString(string key, string defaultValue) {
            return prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetString(string key, string value) {
            prefs[key] = value;
        }

        public static bool HasKey(string key) {
            return prefs.ContainsKey(key);
        }

        public static void DeleteAll() {
            prefs.Clear();
        }
    }

    public static class Random {
        private static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) {
            return random.Next(minInclusive, maxExclusive);
        }

        /// <summary>
        /// Gives a value from 0 up to but not including 1; Unity's Random.value can also return 1.
        /// </summary>
        public static float value {
            get { return (float)random.NextDouble(); }
        }
    }

    public static class Mathf {
        public const float Infinity = float.PositiveInfinity;

        public static float Clamp(float value, float min, float max) {
            if (value < min) value = min;
            else if (value > max) value = max;

            return value;
        }

        // Rounds half to even, as the engine does.
        public static int RoundToInt(float f) {
            return (int)System.Math.Round(f);
        }
    }

    public sealed class CreateAssetMenuAttribute : System.Attribute {
        public string menuName;
    }

    public sealed class HeaderAttribute : System.Attribute {
        public HeaderAttribute(string header) {
        }
    }

    public sealed class HideInInspectorAttribute : System.Attribute {
    }
}

namespace UnityEngine.Events {
    public delegate void UnityAction();

    public class UnityEvent {
        private UnityAction calls;

        public void AddListener(UnityAction call) {
            calls += call;
        }

        public void Invoke() {
            calls?.Invoke();
        }
    }
}
