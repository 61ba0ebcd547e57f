// Stand-in for the Unity engine, which does not run here: only what the game's scripts call,
// and the player loop that Unity keeps to itself. It draws, plays and simulates nothing more.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
    public class Object
    {
        public static implicit operator bool(Object o) => o != null;

        // No scene is ever unloaded here.
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        readonly List<Component> components = new List<Component>();
        public string name;
        public string tag = "Untagged";
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour script)
            {
                // Unity calls Awake during AddComponent on an active object; this stub only queues
                // the script, which wakes at the start of the next RunFrame.
                PlayerLoop.scripts.Add(script);
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) => all.Find(g => g.name == name);

        public static GameObject FindGameObjectWithTag(string tag) => all.Find(g => g.tag == tag);

        /// <summary>
        /// A method that no script has is skipped silently here; Unity's SendMessage by default
        /// logs an error when no receiver is found.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var script in components.OfType<MonoBehaviour>())
            {
                PlayerLoop.Call(script, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
    }

    // There is no parent/child hierarchy: local is world.
    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion localRotation = Quaternion.Euler(0, 0, 0);
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 eulerAngles { set => localRotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 forward => localRotation * new Vector3(0, 0, 1);

        public void LookAt(Transform target)
        {
            float x = target.position.x - position.x, y = target.position.y - position.y, z = target.position.z - position.z;
            localRotation = Quaternion.Euler(-MathF.Atan2(y, MathF.Sqrt(x * x + z * z)) * 57.29578f, MathF.Atan2(x, z) * 57.29578f, 0);
        }
    }

    public struct Vector3
    {
        public static readonly Vector3 zero = new Vector3(0, 0, 0);
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Distance(Vector3 a, Vector3 b) => N.Vector3.Distance(new N.Vector3(a.x, a.y, a.z), new N.Vector3(b.x, b.y, b.z));

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Quaternion
    {
        const float Rad = MathF.PI / 180;
        N.Quaternion q;

        // Unity turns about z, then x, then y, as yaw, pitch and roll do.
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { q = N.Quaternion.CreateFromYawPitchRoll(y * Rad, x * Rad, z * Rad) };

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion { q = N.Quaternion.Slerp(a.q, b.q, t) };

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            var p = N.Vector3.Transform(new N.Vector3(point.x, point.y, point.z), rotation.q);
            return new Vector3(p.X, p.Y, p.Z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F2}, {1:F2}, {2:F2}, {3:F2})", r, g, b, a);
    }

    public class Camera : Component
    {
        public Color backgroundColor;
    }

    public class AudioSource : Component
    {
        public float volume = 1;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// With no clip, isPlaying stays true here until Stop; in Unity it turns false when a
        /// non-looping clip ends.
        /// </summary>
        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class TrailRenderer : Renderer
    {
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 velocity;

        public void AddForce(Vector3 force) => velocity = velocity + force * (Time.fixedDeltaTime / mass);
    }

    public class Collider : Component
    {
    }

    public struct WheelHit
    {
    }

    public class WheelCollider : Collider
    {
        public float radius = 0.5f;

        // The ground is the plane y = 0.
        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit();
            return transform.position.y <= radius;
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public static class Mathf
    {
        public static float MoveTowards(float current, float target, float maxDelta) => MathF.Abs(target - current) <= maxDelta ? target : current + MathF.Sign(target - current) * maxDelta;

        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Time
    {
        public static float deltaTime, unscaledDeltaTime, fixedDeltaTime = 0.02f, time, realtimeSinceStartup, timeScale = 1;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum TouchPhase
    {
        Began,
        Moved
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector3 position;
    }

    public static class Input
    {
        public static Touch[] touches = new Touch[0];
    }

    // The saved preferences are key=value lines in the file playerprefs of the current folder.
    public static class PlayerPrefs
    {
        public static float GetFloat(string key)
        {
            var line = File.Exists("playerprefs") ? File.ReadLines("playerprefs").FirstOrDefault(l => l.StartsWith(key + "=")) : null;
            return line == null ? 0 : float.Parse(line.Substring(key.Length + 1), CultureInfo.InvariantCulture);
        }
    }

    public static class PlayerLoop
    {
        internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();

        // Runs one frame: every script wakes before any starts, then all update in the order they were added.
        public static void RunFrame(float seconds)
        {
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += seconds;
            foreach (var script in scripts.Where(s => !s.awoken).ToList())
            {
                script.awoken = true;
                Call(script, "Awake", null);
            }
            foreach (var script in scripts.Where(s => !s.started).ToList())
            {
                script.started = true;
                Call(script, "Start", null);
            }
            foreach (var script in scripts.ToList())
            {
                Call(script, "Update", null);
            }
            // Bodies just keep their velocity here, with no gravity, drag or collisions, unlike
            // Unity's default Rigidbody, which falls under gravity.
            foreach (var body in GameObject.all.Select(g => g.GetComponent<Rigidbody>()).Where(b => b != null))
            {
                body.transform.position = body.transform.position + body.velocity * seconds;
            }
            // A touch lasts one frame here; in Unity a finger still held down keeps appearing in
            // Input.touches in later frames.
            Input.touches = new Touch[0];
        }

        public static void Clear()
        {
            GameObject.all.Clear();
            scripts.Clear();
        }

        internal static void Call(MonoBehaviour script, string name, object value)
        {
            var method = script.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { value });
        }
    }
}
