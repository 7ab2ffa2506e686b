// Stand-in for the Unity engine (not Unity): camera, physics ray casts, input, screen, GUI
// labels, time, logging, prefs, network, and components that only hold values for the host
// to read back. No rendering, physics engine or audio.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable by the host (stand-in only).
        /// </summary>
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 768;
        public static float dpi { get; set; }
    }

    public struct Touch
    {
    }

    public static class Input
    {
        static readonly bool[] _held = new bool[5], _down = new bool[5], _up = new bool[5];
        static float _wheel;

        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Always empty, unlike Unity, which reports the device's current touches.
        /// </summary>
        public static Touch[] touches { get { return new Touch[0]; } }
        public static bool GetMouseButtonDown(int button) { return _down[button]; }
        public static bool GetMouseButton(int button) { return _held[button]; }
        public static bool GetMouseButtonUp(int button) { return _up[button]; }
        /// <summary>
        /// Only "Mouse ScrollWheel" is modelled; any other axis gives 0 here, where Unity reads its
        /// configured axes.
        /// </summary>
        public static float GetAxis(string axisName) { return axisName == "Mouse ScrollWheel" ? _wheel : 0f; }

        // Stand-in only: the host's mouse.
        public static void SetMousePosition(Vector3 position) { mousePosition = position; }
        public static void PressMouseButton(int button) { _held[button] = _down[button] = true; }
        public static void ReleaseMouseButton(int button) { _held[button] = false; _up[button] = true; }
        public static void SetScrollWheel(float amount) { _wheel = amount; }

        internal static void EndFrame()
        {
            Array.Clear(_down, 0, 5);
            Array.Clear(_up, 0, 5);
            _wheel = 0;
        }

        internal static void Reset()
        {
            EndFrame();
            Array.Clear(_held, 0, 5);
            mousePosition = Vector3.zero;
        }
    }

    public static class GUI
    {
        /// <summary>
        /// Stand-in only: the labels drawn in the last OnGUI pass.
        /// </summary>
        public static readonly List<KeyValuePair<Rect, string>> Labels = new List<KeyValuePair<Rect, string>>();

        /// <summary>
        /// Records the label instead of drawing it, unlike Unity, which draws it on screen.
        /// </summary>
        public static void Label(Rect position, string text) { Labels.Add(new KeyValuePair<Rect, string>(position, text)); }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;

        public float aspect { get { return Screen.width / (float)Screen.height; } }

        /// <summary>
        /// The first enabled camera tagged MainCamera on an active object in the scene.
        /// </summary>
        public static Camera main
        {
            get { return Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
        }

        float TanHalfFov { get { return Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f); } }

        /// <summary>
        /// Pixels from the bottom left; z is the distance in front of the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            // orthographic and orthographicSize are ignored; projection is always perspective
            // here, unlike Unity.
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var x = local.x / (local.z * TanHalfFov * aspect);
            var y = local.y / (local.z * TanHalfFov);
            return new Vector3((x + 1) * Screen.width / 2f, (y + 1) * Screen.height / 2f, local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var x = (position.x / (Screen.width / 2f) - 1) * TanHalfFov * aspect;
            var y = (position.y / (Screen.height / 2f) - 1) * TanHalfFov;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest enabled collider of an active object in the scene that the ray meets
        /// within maxDistance; layers are not modelled.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            foreach (var collider in Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>().Where(c => c.enabled))
            {
                var distance = collider.Intersect(ray);
                if (distance.HasValue && distance.Value <= maxDistance && distance.Value < hitInfo.distance)
                    hitInfo = new RaycastHit { collider = collider, distance = distance.Value };
            }
            return hitInfo.collider != null;
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal abstract float? Intersect(Ray ray);
        internal abstract Bounds WorldBounds { get; }

        internal float Scale
        {
            get
            {
                var scale = 1f;
                for (var t = transform; t != null; t = t.parent)
                    scale *= Mathf.Max(Mathf.Abs(t.localScale.x), Mathf.Max(Mathf.Abs(t.localScale.y), Mathf.Abs(t.localScale.z)));
                return scale;
            }
        }

        internal bool Overlaps(Collider other)
        {
            var a = this as SphereCollider;
            var b = other as SphereCollider;
            if (a != null && b != null)
                return Vector3.Distance(a.WorldCenter, b.WorldCenter) <= a.WorldRadius + b.WorldRadius;
            if (a != null || b != null)
            {
                var sphere = a ?? b;
                var box = (a != null ? other : this).WorldBounds;
                var c = sphere.WorldCenter;
                var closest = Vector3.Max(box.min, Vector3.Min(box.max, c));
                return Vector3.Distance(closest, c) <= sphere.WorldRadius;
            }
            Bounds p = WorldBounds, q = other.WorldBounds;
            return p.min.x <= q.max.x && q.min.x <= p.max.x && p.min.y <= q.max.y && q.min.y <= p.max.y && p.min.z <= q.max.z && q.min.z <= p.max.z;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        internal float WorldRadius { get { return radius * Scale; } }
        internal override Bounds WorldBounds { get { return new Bounds(WorldCenter, Vector3.one * WorldRadius * 2); } }

        internal override float? Intersect(Ray ray)
        {
            var offset = ray.origin - WorldCenter;
            var b = Vector3.Dot(offset, ray.direction);
            var c = offset.sqrMagnitude - WorldRadius * WorldRadius;
            var discriminant = b * b - c;
            if (discriminant < 0) return null;
            var root = Mathf.Sqrt(discriminant);
            var near = -b - root;
            if (near >= 0) return near;
            // A ray that starts inside the sphere hits at distance 0 here, whereas Unity's ray
            // casts skip colliders that contain the origin.
            return -b + root >= 0 ? 0f : (float?)null;
        }
    }

    /// <summary>
    /// Tested as the axis-aligned box around its corners.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds WorldBounds
        {
            get
            {
                var bounds = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (var i = 0; i < 8; i++)
                    bounds.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f,
                        new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return bounds;
            }
        }

        internal override float? Intersect(Ray ray)
        {
            var bounds = WorldBounds;
            // Starting near at 0 makes a ray from inside the box hit at distance 0, which Unity
            // does not do.
            float near = 0f, far = float.MaxValue;
            float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z }, direction = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] min = { bounds.min.x, bounds.min.y, bounds.min.z }, max = { bounds.max.x, bounds.max.y, bounds.max.z };
            for (var i = 0; i < 3; i++)
            {
                if (Mathf.Abs(direction[i]) < 1e-8f)
                {
                    if (origin[i] < min[i] || origin[i] > max[i]) return null;
                    continue;
                }
                float t1 = (min[i] - origin[i]) / direction[i], t2 = (max[i] - origin[i]) / direction[i];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            return near <= far ? near : (float?)null;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Bounds bounds;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float startSize = 1f;
        public bool enableEmission = true;
    }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Stand-in only: the clips played, in order, for the host to list.
        /// </summary>
        public readonly List<AudioClip> PlayedClips = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip) { PlayedClips.Add(clip); }
    }

    public static class Debug
    {
        /// <summary>
        /// context is ignored and messages go to standard error, unlike Unity, which writes to its
        /// console and can select the context object.
        /// </summary>
        public static void Log(object message, Object context = null) { Write("Log", message); }
        public static void LogWarning(object message, Object context = null) { Write("Warning", message); }
        public static void LogError(object message, Object context = null) { Write("Error", message); }

        static void Write(string level, object message) { Console.Error.WriteLine("[{0}] {1}", level, message); }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, string> Values = new Dictionary<string, string>();

        public static void SetString(string key, string value) { Values[key] = value; }
        public static string GetString(string key) { string value; return Values.TryGetValue(key, out value) ? value : ""; }
        /// <summary>
        /// Writes nothing; values last only for this process, unlike Unity, which stores them on
        /// disk.
        /// </summary>
        public static void Save() { }
    }

    public struct NetworkPlayer { }

    /// <summary>
    /// No connections: this machine is neither client nor server.
    /// </summary>
    public static class Network
    {
        public static NetworkPlayer[] connections { get { return new NetworkPlayer[0]; } }
        public static bool isClient { get { return false; } }
        public static bool isServer { get { return false; } }

        public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
        {
            // group is ignored here; Unity uses it for networked instantiation.
            return Object.Instantiate(prefab, position, rotation);
        }
    }

    public class NetworkView : Behaviour
    {
        /// <summary>
        /// With no network every view is this machine's own.
        /// </summary>
        public bool isMine { get { return true; } }
    }
}
