// Stand-in for the Unity engine: only the members the game's scripts, the example and the tests call,
// and Engine.Frame in place of Unity's player loop. No renderer, physics or audio.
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

        public static void Destroy(Object obj, float t = 0)
        {
            if (t > 0) Engine.pending.Add((Time.time + t, (GameObject)obj));
            else Engine.Remove((GameObject)obj);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var go = new GameObject(original.name);
            go.transform.position = position;
            go.transform.rotation = rotation;
            foreach (var c in original.components)
            {
                var copy = (Component)c.MemberwiseClone();
                copy.gameObject = go;
                copy.awoke = copy.started = false;
                go.components.Add(copy);
            }
            return go;
        }

        public static T FindObjectOfType<T>() where T : Object => Engine.Active().SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public string tag;
        public bool activeSelf = true;
        public Transform transform;
        internal List<Component> components = new();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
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

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.GetComponent<T>() is T found) return found;
            return default;
        }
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
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine) => Engine.routines.Remove(routine);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float due;

        internal void Step()
        {
            if (routine.MoveNext()) due = Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0);
            else Engine.routines.Remove(this);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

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

        public void LookAt(Vector3 target) =>
            rotation = Quaternion.Euler(new Vector3(0, (float)(Math.Atan2(target.x - position.x, target.z - position.z) * 180 / Math.PI + 360) % 360, 0));
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new(0, 0, 0);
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
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new(1, 1, 1, 1);
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator LayerMask(int value) => new() { value = value };
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public static class Mathf
    {
        public static float LerpAngle(float a, float b, float t) => a + (((b - a) % 360 + 540) % 360 - 180) * t;
    }

    public static class Random
    {
        static readonly System.Random random = new();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
    }

    public static class Time
    {
        public static float deltaTime, time, timeScale = 1;
        public static int renderedFrameCount;
    }

    public static class Screen
    {
        public static int width = 800, height = 600;
    }

    public enum KeyCode { U }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
    }

    public class Animator : Behaviour
    {
        string state;
        public void SetTrigger(string name) => state = name;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new(state);
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        public AnimatorStateInfo(string state) => this.state = state;
        public bool IsName(string name) => state == name;
    }

    public class BoxCollider : Component
    {
        public Vector3 center;
        public bool enabled = true;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() => Debug.Log("sound: " + clip.name);
    }

    // The host's side: runs the active objects' frames as Unity's player loop does.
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
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.renderedFrameCount++;
            var all = Active().SelectMany(g => g.components).ToList();
            foreach (var c in all.Where(c => !c.awoke)) { c.awoke = true; Call(c, "Awake"); }
            var behaviours = all.OfType<Behaviour>().ToList();
            foreach (var b in behaviours.Where(b => !b.started && b.isActiveAndEnabled)) { b.started = true; Call(b, "Start"); }
            foreach (var b in behaviours.Where(b => b.started && b.isActiveAndEnabled)) Call(b, "Update");
            foreach (var r in routines.Where(r => r.due <= Time.time && r.owner.gameObject.active).ToList())
                if (routines.Contains(r)) r.Step();
            foreach (var p in pending.Where(p => p.due <= Time.time).ToList()) { pending.Remove(p); Remove(p.obj); }
        }

        public static void Clear()
        {
            scene.Clear();
            routines.Clear();
            pending.Clear();
            Time.time = 0;
            Time.timeScale = 1;
        }

        internal static void Remove(GameObject g)
        {
            if (!scene.Remove(g)) return;
            foreach (var child in scene.Where(o => o.transform.parent == g.transform).ToList()) Remove(child);
            foreach (var c in g.components) Call(c, "OnDestroy");
        }

        static void Call(Component c, string method) =>
            c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount = 1;
        public Color color;
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public Vector3 velocity;
        public bool isOnNavMesh = true;
        Vector3 destination;
        bool moving;

        public float remainingDistance => (float)Math.Sqrt((destination - transform.position).sqrMagnitude);
        public void SetDestination(Vector3 target) { destination = target; moving = true; }
        public void Stop() => moving = false;
        public void Resume() => moving = true;

        void Update()
        {
            float left = remainingDistance;
            if (moving && left > 0) transform.position += (destination - transform.position) * Math.Min(1, speed * Time.deltaTime / left);
        }
    }
}
