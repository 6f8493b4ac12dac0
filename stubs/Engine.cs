// Stand-in for the game engine's object model and frame loop, not the engine itself: one scene
// list, plain values, no rendering or physics. It holds only what src/ and the start call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal virtual bool Dead => destroyed;
        public virtual string name { get; set; }

        // A destroyed object equals null and tests false, as in the engine.
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.Dead;
        public static bool operator ==(Object a, Object b) => (!a && !b) || ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Component fields are copied as they are by MemberwiseClone, so a reference to another
        /// object of the copied hierarchy still points at the original, whereas Unity repoints such
        /// references to the copies.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = Clone(source.transform, null).gameObject;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            if (original is GameObject)
                return (T)(Object)copy;
            return (T)(Object)copy.components[source.components.IndexOf((Component)(Object)original)];
        }

        static Transform Clone(Transform original, Transform parent)
        {
            var copy = new GameObject(original.name + (parent == null ? "(Clone)" : "")) { tag = original.tag };
            copy.transform.parent = parent;
            copy.transform.position = original.position;
            copy.transform.rotation = original.rotation;
            copy.transform.localScale = original.localScale;
            foreach (Component c in original.gameObject.components.Skip(1))
            {
                var clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour b)
                    b.awoken = b.started = false;
                copy.components.Add(clone);
            }
            foreach (Transform child in original.children)
                Clone(child, copy.transform);
            return copy.transform;
        }

        /// <summary>
        /// Takes effect at once, so the object tests false right away, whereas Unity destroys it
        /// only after the current Update loop.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (!o)
                return;
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToList())
                    Destroy(child.gameObject);
                g.transform.parent = null;
                Engine.Objects.Remove(g);
            }
            else
                ((Component)o).gameObject.components.Remove((Component)o);
            o.destroyed = true;
        }

        // The first matching component on an active object; the engine promises no order.
        public static Object FindObjectOfType(Type type) =>
            Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only sets the flag; unlike Unity, no OnEnable or OnDisable is sent, and a first
        /// activation's Awake waits for the next Engine.Frame.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// Unlike Unity, which calls Awake at once for a behaviour added to an active object, here
        /// Awake runs in the next Engine.Frame.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        // Calls the method, private too, on each behaviour of this object.
        public void SendMessage(string method, object value)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
                b.GetType().GetMethod(method, Engine.Any)?.Invoke(b, new[] { value });
        }

        /// <summary>
        /// Matches the whole name only; unlike Unity, a path with '/' finds nothing.
        /// </summary>
        public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal override bool Dead => destroyed || gameObject.destroyed;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    // Position, rotation and scale are plain values: a child does not move with its parent.
    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent { get => parentTransform; set => SetParent(value); }

        public void SetParent(Transform p)
        {
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
        }

        public Transform FindChild(string childName) => children.FirstOrDefault(c => c.name == childName);

        // Turns about the vertical axis only, towards the target.
        public void LookAt(Transform target)
        {
            Vector3 d = target.position - position;
            rotation = Quaternion.AngleAxis((float)(Math.Atan2(d.x, d.z) * 180 / Math.PI), Vector3.up);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public static void print(object message) => Console.WriteLine(message);

        public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Routine { owner = this, body = routine });

        public void StartCoroutine(string method) => StartCoroutine((IEnumerator)GetType().GetMethod(method, Engine.Any).Invoke(this, null));
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    // The engine's part that the start drives: registered scenes, prefabs and the frame loop.
    public static class Engine
    {
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        internal static string pending;
        static double now;
        static int frame;
        static readonly List<Routine> routines = new List<Routine>();

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double until;
            public int frame;
        }

        // Keeps an object and its children out of the scene, to be instantiated.
        public static GameObject Prefab(GameObject g)
        {
            foreach (Transform child in g.transform.children)
                Prefab(child.gameObject);
            Objects.Remove(g);
            return g;
        }

        public static void Reset()
        {
            foreach (GameObject g in Objects.ToList())
                Object.Destroy(g);
            routines.Clear();
            pending = Application.loadedLevelName = Application.openedURL = null;
            Application.quitRequested = false;
            PlayerPrefs.DeleteAll();
            Time.timeScale = AudioListener.volume = 1;
            AudioSource.played.Clear();
            Input.held.Clear();
            Input.before.Clear();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 10); i++)
                Frame();
        }

        // Awake for behaviours not yet awake, Start for those not yet started, Update, then
        // coroutines; a scene load asked for in this frame happens at its end.
        public static void Frame(float seconds = 0.1f)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            now += Time.deltaTime;
            List<MonoBehaviour> all = Objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in all)
                if (!b.awoken && b && b.gameObject.activeInHierarchy)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
            foreach (MonoBehaviour b in all)
                if (!b.started && Running(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (MonoBehaviour b in all)
                if (b.started && Running(b))
                    Call(b, "Update");
            Input.before.Clear();
            Input.before.UnionWith(Input.held);
            foreach (Routine r in routines.ToList())
            {
                if (!r.owner || !r.owner.gameObject.activeInHierarchy)
                    routines.Remove(r);
                else if (r.frame < frame && now >= r.until - 1e-6)
                {
                    routines.Remove(r);
                    Step(r);
                }
            }
            if (pending != null)
                Load();
        }

        static bool Running(MonoBehaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;

        static void Call(MonoBehaviour b, string method) => b.GetType().GetMethod(method, Any, Type.EmptyTypes)?.Invoke(b, null);

        // Runs a coroutine to its next yield: WaitForSeconds counts scaled time, anything else
        // waits one frame.
        internal static void Step(Routine r)
        {
            if (!r.body.MoveNext())
                return;
            r.until = r.body.Current is WaitForSeconds w ? now + w.seconds : now;
            r.frame = frame;
            routines.Add(r);
        }

        static void Load()
        {
            string name = pending;
            pending = null;
            foreach (GameObject g in Objects.ToList())
                Object.Destroy(g);
            routines.Clear();
            Application.loadedLevelName = name;
            if (Scenes.TryGetValue(name, out Action build))
                build();
        }
    }
}
