// Stand-in for the game engine's value types, static services and plain components: they hold
// what the scripts set and read, with no physics, rendering, sound or navigation behind them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        // axis is a unit vector.
        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            double half = angle * Math.PI / 360, s = Math.Sin(half);
            return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(half));
        }
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public static class Mathf
    {
        public static float Floor(float f) => (float)Math.Floor(f);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();
        // The upper bound is left out.
        public static int Range(int min, int max) => source.Next(min, max);
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) ? (int)v : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) ? (string)v : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    // Scene loads go through Engine; the address opened and a quit are recorded, not carried out.
    public static class Application
    {
        public static string openedURL;
        public static bool quitRequested;
        public static string loadedLevelName { get; internal set; }
        /// <summary>
        /// The index is the scene's place among the registered names, not its build-settings index
        /// as in Unity.
        /// </summary>
        public static int loadedLevel => Engine.Scenes.Keys.ToList().IndexOf(loadedLevelName);
        public static void LoadLevel(string name) => Engine.pending = name;
        public static void LoadLevel(int index) => LoadLevel(Engine.Scenes.Keys.ElementAt(index));
        public static void OpenURL(string url) => openedURL = url;
        public static void Quit() => quitRequested = true;
    }

    // An asset of the asked type named path, when src/Resources (copied beside the program) holds
    // a file of that name.
    public static class Resources
    {
        public static Object Load(string path, Type type)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (!Directory.Exists(folder) || !Directory.EnumerateFiles(folder).Any(f => Path.GetFileNameWithoutExtension(f) == path))
                return null;
            var asset = (Object)Activator.CreateInstance(type);
            asset.name = path;
            return asset;
        }
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
    }

    public enum KeyCode { Escape }

    // The keys the start holds down, and those it held in the frame before.
    public static class Input
    {
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> before = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
    }

    public static class Physics
    {
        /// <summary>
        /// Does nothing, whereas Unity stops collisions between the two layers.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2) { }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class AudioSource : Behaviour
    {
        public static readonly List<AudioClip> played = new List<AudioClip>();
        /// <summary>
        /// Only records the clip; Unity creates a temporary audio object that plays it.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => played.Add(clip);
    }

    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
        public bool isKinematic;
    }

    public class Collider : Component { }
    public class CapsuleCollider : Collider { }
    public class CharacterController : Collider { }

    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination;
        /// <summary>
        /// Stores the target and returns true; no path is computed and nothing moves, unlike
        /// Unity's agent.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }
    }

    // Play keeps the state's name.
    public class Animator : Behaviour
    {
        public string state;
        public RuntimeAnimatorController runtimeAnimatorController;
        public void Play(string stateName) => state = stateName;
    }

    public class Camera : Behaviour { }
    public class Canvas : Behaviour { }
    public class AudioClip : Object { }
    public class Sprite : Object { }
    public class RuntimeAnimatorController : Object { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    // The start adds the required components itself.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string name) => Application.LoadLevel(name);
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public Image image;
        public bool interactable = true;
    }
}

namespace UnityEngine.Advertisements
{
    // Only named in a using; the ad service is not part of this stand-in.
    internal static class Advertisement { }
}
