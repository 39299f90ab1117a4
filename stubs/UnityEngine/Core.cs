// Stand-in for the Unity engine: objects and components, the frame loop, time, input, stored
// preferences and logging, in the plainest working form, so the game's scripts run without Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>Clones the object with its components and their field values into the scene.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Components are copied with MemberwiseClone, so a clone shares any reference-typed
            // field, such as a UnityEvent or a list, with its original. Unity gives the clone its
            // own copies.
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copy = new GameObject(source.name + "(Clone)") { tag = source.tag, layer = source.layer };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Skip(1))
            {
                copy.components.Add(c.CopyTo(copy));
            }
            return original is GameObject ? (T)(Object)copy : (T)(Object)copy.GetComponent(original.GetType());
        }

        /// <summary>Takes the object out of the scene at the end of the frame.</summary>
        public static void Destroy(GameObject obj) => Engine.destroyed.Add(obj);

        /// <summary>There is one scene and it is never unloaded, so nothing is to be kept.</summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf = true;
        internal bool destroyed;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            if (inScene) Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.type) == null) AddComponent(required.type);
            }
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            // Public events left empty are created, as the scene's serializer does.
            foreach (FieldInfo field in type.GetFields())
            {
                if (field.FieldType == typeof(UnityEvent) && field.GetValue(component) == null) field.SetValue(component, new UnityEvent());
            }
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// Inactive objects are found too, and an unknown tag gives an empty array. Unity returns
        /// only active objects and throws for an undefined tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag).ToArray();

        internal void Send(string message, params object[] args)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray()) behaviour.Send(message, args);
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        internal Component CopyTo(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
    }

    public class MonoBehaviour : Component
    {
        /// <summary>Calls the method by name after time seconds, then every repeatRate seconds of game time.</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });

        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == this);

        /// <summary>Runs the routine to its first yield now; each yield resumes it on the next frame.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // Any yielded value, such as a wait, is ignored and the routine resumes on the next
            // frame, unlike Unity.
            if (routine.MoveNext()) Engine.coroutines.Add((this, routine, Time.frameCount));
        }

        internal void Send(string message, params object[] args) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type) => this.type = type;
    }

    /// <summary>The engine's player loop: the scene's objects, and one call a frame from the driver.</summary>
    public static class Engine
    {
        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float next, rate;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine, int frame)> coroutines = new List<(MonoBehaviour, IEnumerator, int)>();
        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        /// <summary>An object kept out of the scene, as a prefab is, to be cloned by Instantiate.</summary>
        public static GameObject Asset(string name) => new GameObject(name, false);

        /// <summary>Empties the scene and sets time and input back to their start.</summary>
        public static void Reset()
        {
            objects.Clear();
            destroyed.Clear();
            invokes.Clear();
            coroutines.Clear();
            touching.Clear();
            Time.timeScale = 1;
            Time.time = 0;
            Time.frameCount = 0;
            Input.Set(false, Vector3.zero);
            Input.EndFrame();
        }

        internal static IEnumerable<BoxCollider2D> Colliders() => objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<BoxCollider2D>());

        static MonoBehaviour[] Behaviours() => objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();

        public static void Frame()
        {
            Time.frameCount++;
            // Awake and Start reach behaviours on inactive objects too, and SetActive sends no
            // OnEnable or OnDisable. Unity waits for an object to be active before calling Awake.
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.awoken))
            {
                b.awoken = true;
                b.Send("Awake");
            }
            foreach (MonoBehaviour b in Behaviours().Where(b => b.awoken && !b.started))
            {
                b.started = true;
                b.Send("Start");
            }
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started && b.gameObject.activeSelf)) b.Send("Update");
            Contacts();
            foreach (var co in coroutines.ToArray())
            {
                // A coroutine stops only when it ends or its object is destroyed. Unity also stops
                // it when the object is deactivated.
                if (co.frame < Time.frameCount && (co.owner.gameObject.destroyed || !co.routine.MoveNext())) coroutines.Remove(co);
            }
            foreach (Invocation i in invokes.ToArray())
            {
                if (invokes.Contains(i) && i.next <= Time.time)
                {
                    i.next += i.rate;
                    i.owner.Send(i.method);
                }
            }
            foreach (GameObject o in destroyed)
            {
                o.destroyed = true;
                objects.Remove(o);
                invokes.RemoveAll(i => i.owner.gameObject == o);
            }
            destroyed.Clear();
            Input.EndFrame();
            Time.time += Time.deltaTime;
        }

        /// <summary>Tells both objects' behaviours when a collider starts to overlap a trigger.</summary>
        static void Contacts()
        {
            BoxCollider2D[] all = Colliders().ToArray();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < all.Length; i++)
            {
                if (!all[i].isTrigger) continue;
                for (int j = 0; j < all.Length; j++)
                {
                    BoxCollider2D trigger = all[i], other = all[j];
                    // Only trigger entry is reported, with no Rigidbody2D needed and no stay or
                    // exit messages, unlike Unity.
                    if (trigger.gameObject == other.gameObject || (other.isTrigger && j < i) || !trigger.bounds.Intersects(other.bounds)) continue;
                    now.Add((trigger, other));
                    if (touching.Contains((trigger, other))) continue;
                    other.gameObject.Send("OnTriggerEnter2D", trigger);
                    trigger.gameObject.Send("OnTriggerEnter2D", other);
                }
            }
            touching = now;
        }
    }

    public static class Time
    {
        /// <summary>Every frame lasts this long before scaling.</summary>
        public const float frameTime = 1 / 60f;
        public static float timeScale = 1;

        /// <summary>
        /// Game time advances by a fixed 1/60 s times timeScale each frame, whereas Unity's
        /// deltaTime is the measured frame time.
        /// </summary>
        public static float deltaTime => frameTime * timeScale;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { None, Escape }

    /// <summary>The driver sets the mouse and keys for the next frame; presses and releases show on the frame they happen.</summary>
    public static class Input
    {
        static bool held, wasHeld;
        static KeyCode[] keys = new KeyCode[0];

        public static Vector3 mousePosition { get; private set; }

        public static void Set(bool button, Vector3 position, params KeyCode[] pressed)
        {
            held = button;
            mousePosition = position;
            keys = pressed;
        }

        internal static void EndFrame()
        {
            wasHeld = held;
            keys = new KeyCode[0];
        }

        public static bool GetMouseButton(int button) => button == 0 && held;

        public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;

        public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
    }

    /// <summary>Whole numbers by key, kept in a small file so that the next run reads them.</summary>
    public static class PlayerPrefs
    {
        public static string path = "playerprefs.txt";
        static string loadedFrom;
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values
        {
            get
            {
                if (loadedFrom != path)
                {
                    loadedFrom = path;
                    values = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out int value) ? value : defaultValue;

        /// <summary>
        /// Each SetInt rewrites the file at once. Unity keeps changes in memory until
        /// PlayerPrefs.Save or quitting.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            File.WriteAllLines(path, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();

        /// <summary>A whole number from min up to, but not including, max.</summary>
        public static int Range(int min, int max) => source.Next(min, max);
    }
}
