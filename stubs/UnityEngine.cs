// Stand-in for the Unity engine: only the called members, and Engine.Frame in place of its player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Removes the object at once, where Unity waits until the end of the frame. A component
        /// passed in fails the GameObject cast, while Unity would destroy just that component.
        /// </summary>
        public static void Destroy(Object obj, float t = 0)
        {
            if (t > 0) Engine.pending.Add((Time.time + t, (GameObject)obj));
            else Engine.Remove((GameObject)obj);
        }

        /// <summary>
        /// Copies only the original's own components, shallowly, and no children, whereas Unity
        /// clones the whole hierarchy.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var go = new GameObject(original.name);
            go.transform.position = position;
            foreach (var c in original.components)
            {
                var copy = (Component)c.MemberwiseClone();
                (copy.gameObject, copy.awoke, copy.started) = (go, false, false);
                go.components.Add(copy);
            }
            return go;
        }

        public static T FindObjectOfType<T>() where T : Object => Engine.Active().SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any string is taken as a tag in this stub, whereas Unity throws for a tag not defined in
        /// the project.
        /// </summary>
        public string tag;
        public bool activeSelf = true;
        public Transform transform;
        internal List<Component> components = new();

        public GameObject(string name)
        {
            (this.name, transform) = (name, new Transform { gameObject = this });
            Engine.scene.Add(this);
        }

        internal bool active => activeSelf && Engine.scene.Contains(this) && (transform.parent == null || transform.parent.gameObject.active);
        public void SetActive(bool value) => activeSelf = value;
        public T AddComponent<T>() where T : Component, new() { var c = new T { gameObject = this }; components.Add(c); return c; }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Active().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awoke, started;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>() => GetComponent<T>() is T found ? found : transform.parent == null ? default : transform.parent.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.active;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Engine.routines.Add(c);
            Engine.Step(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine) => Engine.routines.Remove(routine);
    }

    public class Coroutine { internal MonoBehaviour owner; internal IEnumerator routine; internal float due; }
    public class WaitForSeconds { internal float seconds; public WaitForSeconds(float seconds) => this.seconds = seconds; }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition, localEulerAngles;
        public Quaternion rotation;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        /// <summary>
        /// Sets only the yaw, while Unity's LookAt turns the transform fully toward the point.
        /// </summary>
        public void LookAt(Vector3 p) => rotation.eulerAngles.y = (float)(Math.Atan2(p.x - position.x, p.z - position.z) * 180 / Math.PI + 360) % 360;
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
        public static Vector3 zero => default;
        public static Vector3 down => new(0, -1, 0);
        public float sqrMagnitude => x * x + y * y + z * z;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => default;
        public static Quaternion Euler(Vector3 euler) => new() { eulerAngles = euler };
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
        public static Color white => new(1, 1, 1, 1);
    }

    public struct LayerMask { public int value; public static implicit operator LayerMask(int value) => new() { value = value }; }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    /// <summary>
    /// t is not clamped in this stub, unlike Unity, which clamps it to 0..1.
    /// </summary>
    public static class Mathf { public static float LerpAngle(float a, float b, float t) => a + (((b - a) % 360 + 540) % 360 - 180) * t; }
    public static class Random { static readonly System.Random random = new(); public static int Range(int min, int max) => random.Next(min, max); }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Log("warning: " + message);
    }

    public static class Time { public static float deltaTime, time, timeScale = 1; public static int renderedFrameCount; }
    /// <summary>
    /// Writable here; in Unity these are read-only.
    /// </summary>
    public static class Screen { public static int width = 800, height = 600; }
    public enum KeyCode { U }
    public static class Input { public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key); }

    public class Animator : Behaviour
    {
        AnimatorStateInfo state;
        public void SetTrigger(string name) => state.name = name;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => state;
    }

    public struct AnimatorStateInfo { internal string name; public bool IsName(string name) => this.name == name; }
    public class BoxCollider : Component { public Vector3 center; public bool enabled = true; }
    public class AudioClip : Object { public float length; }
    public class AudioSource : Behaviour { public AudioClip clip; public void Play() => Debug.Log("sound: " + clip.name); }

    public static class Engine
    {
        internal static List<GameObject> scene = new();
        internal static List<Coroutine> routines = new();
        internal static List<(float due, GameObject obj)> pending = new();
        internal static KeyCode[] keys = { };
        internal static IEnumerable<GameObject> Active() => scene.Where(g => g.active);

        public static void Frame(float seconds, params KeyCode[] keysDown)
        {
            keys = keysDown;
            Time.time += Time.deltaTime = seconds * Time.timeScale;
            Time.renderedFrameCount++;
            var all = Active().SelectMany(g => g.components).OfType<Behaviour>().ToList();
            // Awake runs at the next frame, where Unity calls it inside AddComponent on an active
            // object. So fields set after AddComponent are already in place when Awake runs here.
            foreach (var b in all.Where(b => !b.awoke)) { b.awoke = true; Call(b, "Awake"); }
            foreach (var b in all.Where(b => !b.started && b.isActiveAndEnabled)) { b.started = true; Call(b, "Start"); }
            foreach (var b in all.Where(b => b.started && b.isActiveAndEnabled)) Call(b, "Update");
            foreach (var r in routines.Where(r => r.due <= Time.time && r.owner.isActiveAndEnabled).ToList())
                if (routines.Contains(r)) Step(r);
            foreach (var p in pending.Where(p => p.due <= Time.time).ToList()) { pending.Remove(p); Remove(p.obj); }
        }

        public static void Clear()
        {
            scene.Clear(); routines.Clear(); pending.Clear();
            (Time.time, Time.timeScale) = (0, 1);
        }

        internal static void Step(Coroutine c)
        {
            // Only WaitForSeconds yields work here; null or any other yield instruction throws,
            // while Unity accepts them.
            if (c.routine.MoveNext()) c.due = Time.time + ((WaitForSeconds)c.routine.Current).seconds;
            else routines.Remove(c);
        }

        internal static void Remove(GameObject g)
        {
            if (!scene.Remove(g)) return;
            foreach (var child in scene.Where(o => o.transform.parent == g.transform).ToList()) Remove(child);
            foreach (var c in g.components) Call(c, "OnDestroy");
        }

        static void Call(Component c, string method) =>
            c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, null);
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour { public float fillAmount = 1; public Color color; }
}

namespace UnityEngine.AI
{
    /// <summary>
    /// Moves straight at its destination at full speed, with none of the path, acceleration or
    /// stopping distance that Unity's agent has.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public Vector3 velocity;
        public bool isOnNavMesh = true;
        Vector3 destination;
        bool moving;

        public float remainingDistance => (float)Math.Sqrt((destination - transform.position).sqrMagnitude);
        public void SetDestination(Vector3 target) => (destination, moving) = (target, true);
        public void Stop() => moving = false;
        public void Resume() => moving = true;

        void Update()
        {
            float left = remainingDistance;
            if (moving && left > 0) transform.position += (destination - transform.position) * Math.Min(1, speed * Time.deltaTime / left);
        }
    }
}
