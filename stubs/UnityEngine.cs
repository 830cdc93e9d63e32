// Stand-in for the Unity engine, which is not here: only what the scripts and the example host call.
// It does the engine's part that the scripts rest on (the object tree, components, Awake, Start,
// FixedUpdate and Update, Instantiate, Input, Time), with no renderer and no physics solver.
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

        internal Object Clone() => (Object)MemberwiseClone();

        //a copy of original with its children and components; their fields that pointed into original point into the copy
        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject clone = original.Copy(map);
            foreach (MonoBehaviour b in map.Values.OfType<MonoBehaviour>())
                foreach (FieldInfo f in b.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(b, Remap(f.GetValue(b), map));
            clone.transform.SetParent(parent);
            clone.Wake();
            return clone;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is Object[] array)
            {
                Object[] copy = (Object[])array.Clone();
                for (int i = 0; i < copy.Length; i++) copy[i] = (Object)Remap(copy[i], map);
                return copy;
            }
            return value != null && map.TryGetValue(value, out object mapped) ? mapped : value;
        }

        /// <summary>
        /// Unlike Unity, this takes only a GameObject, sends no OnDestroy, and acts at once rather
        /// than after the frame's updates; the object also stays usable and unequal to null.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            MonoBehaviour.live.RemoveAll(b => obj.Tree().Contains(b.gameObject));
            obj.transform.SetParent(null);
        }
    }

    public class GameObject : Object
    {
        List<Component> components = new List<Component>();

        public Transform transform;

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        /// <summary>
        /// Unlike Unity, no OnEnable or OnDisable is sent; only a first Awake runs once the object
        /// is active in the hierarchy.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            Wake();
        }

        //Awake, once, for each behaviour that is now active in the hierarchy
        internal void Wake()
        {
            if (!activeInHierarchy) return;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToArray())
            {
                b.awoken = true;
                b.Send("Awake");
            }
            foreach (Transform t in transform) t.gameObject.Wake();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Add(c);
            if (c is MonoBehaviour) Wake();
            return c;
        }

        void Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                b.awoken = b.started = false;
                MonoBehaviour.live.Add(b);
            }
        }

        internal GameObject Copy(Dictionary<object, object> map)
        {
            GameObject c = (GameObject)Clone();
            map[this] = c;
            c.components = new List<Component>();
            foreach (Component k in components)
            {
                map[k] = k.Clone();
                c.Add((Component)map[k]);
            }
            c.transform = (Transform)map[transform];
            c.transform.children = new List<Transform>();
            foreach (Transform t in transform) t.gameObject.Copy(map).transform.SetParent(c.transform);
            return c;
        }

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(t => t.gameObject.Tree()));

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.GetComponent<T>() != null) return t.GetComponent<T>();
            return default;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal static List<MonoBehaviour> live = new List<MonoBehaviour>();

        internal bool awoken, started;

        //Unity calls its messages by name, private ones too
        internal void Send(string message) => GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    //the host's side of the engine: a new scene, and one frame with the keys held in it
    public static class Engine
    {
        public static void NewScene()
        {
            MonoBehaviour.live.Clear();
            Time.timeScale = 1;
            Input.Hold(new KeyCode[0]);
        }

        public static void Frame(params KeyCode[] keys)
        {
            Input.Hold(keys);
            foreach (MonoBehaviour b in Running().Where(b => !b.started))
            {
                b.started = true;
                b.Send("Start");
            }
            // Unity runs FixedUpdate on its own fixed clock, zero or more times per frame; here it
            // runs exactly once per frame unless time scale is 0.
            if (Time.timeScale > 0)
                foreach (MonoBehaviour b in Running()) b.Send("FixedUpdate");
            foreach (MonoBehaviour b in Running()) b.Send("Update");
        }

        static IEnumerable<MonoBehaviour> Running() => MonoBehaviour.live.ToArray().Where(b => b.enabled && b.gameObject.activeInHierarchy);
    }

    public class Transform : Component, IEnumerable
    {
        /// <summary>
        /// Unlike Unity, these fields are independent: setting rotation leaves eulerAngles
        /// unchanged, moving a parent does not carry its children, and local values are not tied to
        /// world ones.
        /// </summary>
        public Vector3 position, localPosition, eulerAngles, localEulerAngles;

        public Quaternion rotation = Quaternion.identity;

        public Transform parent { get; private set; }

        internal List<Transform> children = new List<Transform>();

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        //over a copy, so that a child can be destroyed in the loop
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Vector3 TransformDirection(float x, float y, float z) => rotation * new Vector3(x, y, z);

        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;
    }

    public enum KeyCode
    {
        A, C, D, F, H, K, M, O, P, R, S, T, W, Tab, Escape, Equals, Minus,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9
    }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        //the keys that the host gives for a frame are held in it, and down if the last frame did not hold them
        internal static void Hold(KeyCode[] keys)
        {
            down = new HashSet<KeyCode>(keys);
            down.ExceptWith(held);
            held = new HashSet<KeyCode>(keys);
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>
        /// Unlike Unity, the value jumps straight to -1, 0 or 1, and any name but Vertical reads D
        /// and A instead of throwing for an undefined axis.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Vertical" ? Axis(KeyCode.W, KeyCode.S) : Axis(KeyCode.D, KeyCode.A);

        static float Axis(KeyCode plus, KeyCode minus) => (GetKey(plus) ? 1 : 0) - (GetKey(minus) ? 1 : 0);
    }

    public static class Time
    {
        public static float timeScale = 1;

        /// <summary>
        /// Unlike Unity, Update also gets this fixed 0.02 seconds times timeScale, not the real
        /// frame time.
        /// </summary>
        public static float deltaTime => 0.02f * timeScale;
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);

        public static int RoundToInt(float f) => (int)Math.Round(f);

        public static float Abs(float f) => Math.Abs(f);

        public static float Max(float a, float b) => Math.Max(a, b);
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

        public static Vector3 up => new Vector3(0, 1, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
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

        //degrees, turned about z, then x, then y
        public static Quaternion Euler(Vector3 euler) => Turn(0, 1, 0, euler.y) * Turn(1, 0, 0, euler.x) * Turn(0, 0, 1, euler.z);

        static Quaternion Turn(float x, float y, float z, float degrees)
        {
            float s = MathF.Sin(degrees * MathF.PI / 360);
            return new Quaternion(x * s, y * s, z * s, MathF.Cos(degrees * MathF.PI / 360));
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public override string ToString() => $"(x:{x:F2}, y:{y:F2}, width:{width:F2}, height:{height:F2})";
    }

    public struct Color
    {
        public float r, g, b, a;

        public static Color white => new Color { r = 1, g = 1, b = 1, a = 1 };

        public static Color gray => new Color { r = 0.5f, g = 0.5f, b = 0.5f, a = 1 };
    }

    public enum ForceMode
    {
        Impulse
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        public float mass = 1;

        public Quaternion rotation => transform.rotation;

        //only impulses are given: the velocity grows by force / mass
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force * (1 / mass);

        public void MoveRotation(Quaternion rot) => transform.rotation = rot;
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);

        public float fieldOfView = 60;
    }

    public class Canvas : Behaviour
    {
    }

    public class Material : Object
    {
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class Scrollbar : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.Networking
{
    //p_moveController names this namespace and uses nothing from it
    class Placeholder
    {
    }
}
