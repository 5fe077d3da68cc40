// Stand-in for Unity: only what the game's scripts call, and a plain frame loop. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // The engine's part: the scene, and one frame after another.
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        public static List<Component> components = new List<Component>();

        public static void NewScene()
        {
            objects.Clear();
            components.Clear();
            Time.time = 0;
            Input.axes.Clear();
            Input.down.Clear();
        }

        public static void Frame()
        {
            // Every frame adds exactly 0.02 s here, so 50 frames make one second; Unity's
            // Time.time follows real frame lengths.
            Time.time += 0.02f;
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
            {
                if (!b.started && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            var colliders = components.OfType<Collider>().ToList();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], c = colliders[j];
                    // Only OnTriggerStay is sent, on every frame an active pair overlaps; Unity
                    // also sends OnTriggerEnter and OnTriggerExit.
                    if ((a.isTrigger || c.isTrigger) && a.gameObject.activeInHierarchy && c.gameObject.activeInHierarchy
                        && Vector3.Distance(a.transform.position, c.transform.position) < a.radius + c.radius)
                    {
                        a.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(b => Call(b, "OnTriggerStay", c));
                        c.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(b => Call(b, "OnTriggerStay", a));
                    }
                }
            }
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
            {
                if (b.started && b.gameObject.activeInHierarchy)
                {
                    Call(b, "Update");
                }
            }
            Input.down.Clear();
        }

        // Calls a script's method by name, private or not; what it throws is written as one line, as Unity's console does.
        public static void Call(MonoBehaviour b, string method, params object[] args)
        {
            try
            {
                b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }
    }

    public class GameObject
    {
        public string name;
        public bool activeSelf = true;
        public Transform transform;
        public List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            Engine.components.Add(c);
            return c;
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        /// <summary>
        /// Only null is false here; in Unity a destroyed object is false as well.
        /// </summary>
        public static implicit operator bool(GameObject o) => o is not null;
    }

    public class Component
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string name => gameObject.name;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Transform parent;
        private List<Transform> children = new List<Transform>();

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p)
        {
            parent = p;
            // A null parent throws here, while Unity's SetParent(null) detaches; a former parent
            // also keeps this child in its list, where Unity removes it.
            p.children.Add(this);
        }

        public void Rotate(Vector3 axis, float angle) => rotation = rotation * Quaternion.AngleAxis(angle, axis);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        /// <summary>
        /// Exact comparison here; Unity's == counts nearly equal vectors as equal.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && v == this;
        public override int GetHashCode() => (x, y, z).GetHashCode();
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";

        public static float Distance(Vector3 a, Vector3 b)
        {
            var d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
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

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        internal static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float half = angle * (float)Math.PI / 360, s = (float)Math.Sin(half) / Vector3.Distance(axis, Vector3.zero);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
        }

        // Turns about y to face forward, then tips about x to its height; up stays up.
        public static Quaternion LookRotation(Vector3 forward)
        {
            double yaw = Math.Atan2(forward.x, forward.z), pitch = -Math.Atan2(forward.y, Math.Sqrt(forward.x * forward.x + forward.z * forward.z));
            return AngleAxis((float)(yaw * 180 / Math.PI), new Vector3(0, 1, 0)) * AngleAxis((float)(pitch * 180 / Math.PI), new Vector3(1, 0, 0));
        }

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2}, {w:F2})";
    }

    public struct Color
    {
        public float r, g, b, a;

        public override string ToString() => $"RGBA({r:F2}, {g:F2}, {b:F2}, {a:F2})";
    }

    public static class Mathf
    {
        public static float PingPong(float t, float length) => length - Math.Abs(t % (2 * length) - length);
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static int Range(int min, int max) => random.Next(min, max);

        /// <summary>
        /// NextDouble stays below 1, so this never returns max, while Unity's float Range can.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float time;
    }

    public enum KeyCode
    {
        F
    }

    public static class Input
    {
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static HashSet<object> down = new HashSet<object>();
        public static Vector3 mousePosition;

        /// <summary>
        /// An axis never set reads 0 here; Unity throws for an axis name its input settings don't
        /// define.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axes.GetValueOrDefault(axisName);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetMouseButtonDown(int button) => down.Contains(button);

        // The host's side: an axis is held until changed; a key, button or click is down for the next frame.
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void PressKey(KeyCode key) => down.Add(key);
        public static void PressButton(string buttonName) => down.Add(buttonName);

        public static void Click(float x, float y)
        {
            mousePosition = new Vector3(x, y, 0);
            down.Add(0);
        }
    }

    // Looks straight down on the scene: the screen point (x, y) is the world point (camera x + x, camera z + y).
    public class Camera : Component
    {
        public static Camera main => Engine.components.OfType<Camera>().FirstOrDefault(c => c.gameObject.activeInHierarchy);

        public Ray ScreenPointToRay(Vector3 point) => new Ray { origin = transform.position + new Vector3(point.x, 0, point.y), direction = new Vector3(0, -1, 0) };
    }

    public struct Ray
    {
        public Vector3 origin, direction;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        // The nearest active collider whose sphere the ray meets.
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default;
            float nearest = float.MaxValue;
            foreach (var c in Engine.components.OfType<Collider>().Where(c => c.gameObject.activeInHierarchy))
            {
                Vector3 o = ray.origin, d = ray.direction, p = c.transform.position - o;
                float along = p.x * d.x + p.y * d.y + p.z * d.z;
                var closest = new Vector3(o.x + d.x * along, o.y + d.y * along, o.z + d.z * along);
                if (along >= 0 && along < nearest && Vector3.Distance(closest, c.transform.position) <= c.radius)
                {
                    nearest = along;
                    hit.collider = c;
                }
            }
            return hit.collider != null;
        }
    }

    // Colliders are spheres.
    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public class CharacterController : Collider
    {
        /// <summary>
        /// Moves by the whole motion, passing through colliders, where Unity's CharacterController
        /// stops at them.
        /// </summary>
        public void Move(Vector3 motion) => transform.position += motion;
    }

    public class Material
    {
        public Color color;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play() => isPlaying = true;
    }

    public class AudioSource : Component
    {
        public bool isPlaying;

        public void Play() => isPlaying = true;
    }

    public static class Debug
    {
        /// <summary>
        /// Goes to standard output here, the stream the tests capture and count lines of.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Slider : Component
    {
        public float value;
    }
}
