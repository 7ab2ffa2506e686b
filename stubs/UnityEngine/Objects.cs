// Stand-in for the Unity engine (not Unity): objects, game objects, components and the
// transform hierarchy. A destroyed object is Unity's "fake null".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool _destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a._destroyed, bNull = ReferenceEquals(b, null) || b._destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        /// <summary>
        /// Unity's Equals also treats a destroyed object as equal to null; in this stub only the
        /// same reference is equal.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return string.Format("{0} ({1})", name, GetType().FullName); }

        public static Object Instantiate(Object original)
        {
            var transform = GameObjectOf(original).transform;
            return Instantiate(original, transform.position, transform.rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, GameObjectOf(original), position, rotation);
        }

        static GameObject GameObjectOf(Object original)
        {
            return original is Component ? ((Component)original).gameObject : (GameObject)original;
        }

        /// <summary>
        /// Clones the whole hierarchy of the original's game object into the scene, copying each
        /// component's serialized public fields and pointing references into that hierarchy at the
        /// clones; then Awake runs on the clone's active behaviours.
        /// </summary>
        static Object Clone(Object original, GameObject go, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CloneObjects(go, null, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                foreach (var field in pair.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)
                             .Where(f => (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly))
                {
                    var value = field.GetValue(pair.Key);
                    Object mapped;
                    // Only a field that holds an Object directly is remapped here, so a list or
                    // array field is set to the same collection as the original's. Unity copies
                    // serialized arrays and lists. Unity also copies private fields marked
                    // SerializeField, which this stub skips.
                    if (value is Object && map.TryGetValue((Object)value, out mapped)) value = mapped;
                    field.SetValue(pair.Value, value);
                }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Scene.Awaken(copy);
            return map[original];
        }

        static GameObject CloneObjects(GameObject go, Transform parent, Dictionary<Object, Object> map)
        {
            // The clone keeps the original's name in this stub; Unity appends "(Clone)" to the
            // name of the cloned root.
            var copy = new GameObject(go.name, go.activeSelf);
            copy.tag = go.tag;
            map[go] = copy;
            map[go.transform] = copy.transform;
            copy.transform.localPosition = go.transform.localPosition;
            copy.transform.localRotation = go.transform.localRotation;
            copy.transform.localScale = go.transform.localScale;
            if (parent != null) copy.transform.SetParentLocal(parent);
            foreach (var component in go._components.Where(c => !(c is Transform)))
                map[component] = copy.AddComponentQuietly(component.GetType());
            foreach (var child in go.transform._children)
                CloneObjects(child.gameObject, copy.transform, map);
            return copy;
        }

        /// <summary>
        /// Deferred to the end of the frame, as in Unity.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj) Scene.PendingDestroy.Add(obj);
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            // Only components are searched here, so asking for GameObject gives an empty array;
            // Unity returns the active game objects.
            return Scene.ActiveComponents().Where(type.IsInstanceOfType).ToArray();
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// Unity's attribute can take up to three types, from m_Type0 to m_Type2; this stub holds
        /// only one.
        /// </summary>
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _isPrefab;
        bool _activeSelf = true;

        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when it is given a tag that is
        /// not defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool active)
        {
            this.name = name;
            _activeSelf = active;
            transform = (Transform)AddComponentQuietly(typeof(Transform));
            Scene.Objects.Add(this);
        }

        /// <summary>
        /// Stand-in only: a prefab, an object outside the scene. It gets no messages and
        /// FindObjectsOfType does not see it; Instantiate clones it into the scene. Children
        /// parented under it are outside the scene too.
        /// </summary>
        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name, true) { _isPrefab = true };
        }

        internal bool inScene { get { return !_destroyed && !transform.root.gameObject._isPrefab; } }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy
        {
            get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Activating wakes behaviours that have not had Awake; deactivating stops coroutines.
        /// </summary>
        public void SetActive(bool value)
        {
            // Unlike Unity, this stub sends no OnEnable or OnDisable message when activation
            // changes.
            _activeSelf = value;
            if (value) Scene.Awaken(this);
            else
                foreach (var behaviour in GetComponentsInChildren(typeof(MonoBehaviour), true).Cast<MonoBehaviour>())
                    behaviour.StopAllCoroutines();
        }

        internal Component AddComponentQuietly(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(require.m_Type0) == null) AddComponentQuietly(require.m_Type0);
            var component = (Component)Activator.CreateInstance(type, true);
            component._gameObject = this;
            _components.Add(component);
            Scene.Components.Add(component);
            return component;
        }

        public Component AddComponent(Type type)
        {
            var component = AddComponentQuietly(type);
            Scene.Awaken(this);
            return component;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type) { return _components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c)); }
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public Component[] GetComponents(Type type) { return _components.Where(c => !c._destroyed && type.IsInstanceOfType(c)).ToArray(); }
        public T[] GetComponents<T>() { return _components.Where(c => !c._destroyed).OfType<T>().ToArray(); }

        /// <summary>
        /// This object first, then its children depth first; inactive objects are skipped.
        /// </summary>
        public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type, false).FirstOrDefault(); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var result = new List<Component>();
            Collect(type, includeInactive, result);
            return result.ToArray();
        }

        void Collect(Type type, bool includeInactive, List<Component> result)
        {
            if (!includeInactive && !activeInHierarchy) return;
            result.AddRange(GetComponents(type));
            foreach (var child in transform._children.ToArray())
                child.gameObject.Collect(type, includeInactive, result);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An undefined tag gives null in this stub, unlike Unity, which throws for a tag that
            // is not defined in the project.
            return Scene.Objects.FirstOrDefault(o => o.inScene && o.activeInHierarchy && o.tag == tag);
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }
        public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
        public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }

        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public NetworkView networkView { get { return GetComponent<NetworkView>(); } }

        public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
        public T GetComponent<T>() where T : Component { return _gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
        public Component GetComponentInChildren(Type type) { return _gameObject.GetComponentInChildren(type); }
        public Component[] GetComponentsInChildren(Type type) { return _gameObject.GetComponentsInChildren(type); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field in this stub, so setting it sends no OnEnable or OnDisable, unlike Unity's
        /// property.
        /// </summary>
        public bool enabled = true;
    }

    public class Transform : Component
    {
        internal readonly List<Transform> _children = new List<Transform>();
        Transform _parent;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            set
            {
                // World position and rotation are kept here, but localScale is left as it was;
                // Unity also adjusts the local scale so that the world scale stays the same.
                var position = this.position;
                var rotation = this.rotation;
                SetParentLocal(value);
                this.position = position;
                this.rotation = rotation;
            }
        }

        internal void SetParentLocal(Transform value)
        {
            if (_parent != null) _parent._children.Remove(this);
            _parent = value;
            if (_parent != null) _parent._children.Add(this);
        }

        public Transform root { get { return _parent == null ? this : _parent.root; } }
        public int childCount { get { return _children.Count; } }
        public Transform GetChild(int index) { return _children[index]; }

        /// <summary>
        /// A path of child names separated by '/'; null when a step is missing.
        /// </summary>
        public Transform Find(string path)
        {
            var current = this;
            foreach (var part in path.Split('/'))
            {
                current = current._children.FirstOrDefault(c => c.name == part);
                if (current == null) return null;
            }
            return current;
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 point)
        {
            var inParent = localPosition + localRotation * Vector3.Scale(localScale, point);
            return _parent == null ? inParent : _parent.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var inParent = _parent == null ? point : _parent.InverseTransformPoint(point);
            var local = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
        }

        public void LookAt(Vector3 worldPosition)
        {
            var direction = worldPosition - position;
            if (direction.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(direction, Vector3.up);
        }

        public void LookAt(Transform target) { LookAt(target.position); }

        /// <summary>
        /// In local space, as Unity's default.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) { localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle); }
        public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles.x, eulerAngles.y, eulerAngles.z); }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken, _started;
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

        /// <summary>
        /// Runs the routine to its first yield at once; the frame resumes it after Update.
        /// </summary>
        public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            // The routine starts here even when the game object is inactive; Unity logs an error
            // and does not start a coroutine on an inactive game object.
            var coroutine = new Coroutine(routine, Scene.FrameCount);
            _coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (var coroutine in _coroutines) coroutine.Done = true;
            _coroutines.Clear();
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly System.Collections.IEnumerator _routine;
        internal int StartFrame;
        internal bool Done;
        float _waitUntil;
        Coroutine _waitFor;

        internal Coroutine(System.Collections.IEnumerator routine, int startFrame)
        {
            _routine = routine;
            StartFrame = startFrame;
        }

        internal void Step()
        {
            if (Done || Time.time < _waitUntil || (_waitFor != null && !_waitFor.Done)) return;
            _waitFor = null;
            if (!_routine.MoveNext())
            {
                Done = true;
                return;
            }
            var wait = _routine.Current as WaitForSeconds;
            if (wait != null) _waitUntil = Time.time + wait.Seconds;
            _waitFor = _routine.Current as Coroutine;
        }
    }
}
