// Stand-in for the Unity engine (not Unity): the scene and its frame loop. Stand-in only:
// Unity runs this itself; here the host calls RunFrame and, between tests, Reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Scene
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Component> Components = new List<Component>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();
        static readonly Dictionary<Tuple<Type, string>, MethodInfo> _messages = new Dictionary<Tuple<Type, string>, MethodInfo>();
        static HashSet<Tuple<Collider, Collider>> _touching = new HashSet<Tuple<Collider, Collider>>();

        public static int FrameCount { get; private set; }

        /// <summary>
        /// Empties the scene and sets time, input, screen, labels, prefs and lines back to their
        /// starting values.
        /// </summary>
        public static void Reset()
        {
            Objects.Clear();
            Components.Clear();
            PendingDestroy.Clear();
            _touching.Clear();
            FrameCount = 0;
            Time.time = 0;
            Time.deltaTime = 0;
            Input.Reset();
            Screen.width = 1024;
            Screen.height = 768;
            Screen.dpi = 0;
            GUI.Labels.Clear();
            PlayerPrefs.Values.Clear();
            Vectrosity.VectorLine.Live.Clear();
        }

        /// <summary>
        /// One frame: time advances; pending Starts; Update; coroutines; LateUpdate; trigger
        /// enter and exit; OnGUI; deferred destroys; the one-frame input flags are cleared.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            FrameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;

            foreach (var behaviour in Behaviours().Where(b => !b._started))
            {
                if (!Live(behaviour)) continue;
                behaviour._started = true;
                var routine = Send(behaviour, "Start") as IEnumerator;
                if (routine != null) behaviour.StartCoroutine(routine);
            }
            // This stub never sends FixedUpdate, unlike Unity.
            SendAll("Update");
            foreach (var behaviour in Behaviours())
            {
                foreach (var coroutine in behaviour._coroutines.ToArray())
                    if (coroutine.StartFrame < FrameCount && Live(behaviour)) coroutine.Step();
                behaviour._coroutines.RemoveAll(c => c.Done);
            }
            SendAll("LateUpdate");
            RunTriggers();
            GUI.Labels.Clear();
            // OnGUI is sent once per frame here; Unity calls it several times per frame, once for
            // each GUI event such as layout and repaint.
            SendAll("OnGUI");
            FlushDestroys();
            Input.EndFrame();
        }

        internal static IEnumerable<Component> ActiveComponents()
        {
            return Components.Where(c => !c._destroyed && c.gameObject.inScene && c.gameObject.activeInHierarchy).ToArray();
        }

        static MonoBehaviour[] Behaviours()
        {
            return ActiveComponents().OfType<MonoBehaviour>().ToArray();
        }

        static bool Live(MonoBehaviour behaviour)
        {
            return !behaviour._destroyed && behaviour.enabled && behaviour.gameObject.inScene && behaviour.gameObject.activeInHierarchy;
        }

        static void SendAll(string message)
        {
            foreach (var behaviour in Behaviours().Where(b => b._started))
                if (Live(behaviour)) Send(behaviour, message);
        }

        /// <summary>
        /// Runs Awake on the behaviours of an active object in the scene, and of its active
        /// children, that have not had it yet.
        /// </summary>
        internal static void Awaken(GameObject gameObject)
        {
            if (!gameObject.inScene || !gameObject.activeInHierarchy) return;
            foreach (MonoBehaviour behaviour in gameObject.GetComponentsInChildren(typeof(MonoBehaviour)))
            {
                if (behaviour._awoken) continue;
                behaviour._awoken = true;
                Send(behaviour, "Awake");
            }
        }

        /// <summary>
        /// Finds the message by name on the type or its bases, public or not, as Unity does.
        /// </summary>
        static object Send(Component target, string message, params object[] args)
        {
            MethodInfo method;
            var key = Tuple.Create(target.GetType(), message);
            if (!_messages.TryGetValue(key, out method))
            {
                for (var type = target.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                _messages[key] = method;
            }
            try
            {
                return method == null ? null : method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        static void RunTriggers()
        {
            var colliders = ActiveComponents().OfType<Collider>().Where(c => c.enabled).ToArray();
            var touching = new HashSet<Tuple<Collider, Collider>>();
            for (var i = 0; i < colliders.Length; i++)
                for (var j = i + 1; j < colliders.Length; j++)
                    if ((colliders[i].isTrigger || colliders[j].isTrigger) && colliders[i].Overlaps(colliders[j]))
                        touching.Add(Tuple.Create(colliders[i], colliders[j]));
            foreach (var pair in touching.Where(p => !_touching.Contains(p)))
                Notify(pair, "OnTriggerEnter");
            foreach (var pair in _touching.Where(p => !touching.Contains(p)))
                Notify(pair, "OnTriggerExit");
            _touching = touching;
        }

        static void Notify(Tuple<Collider, Collider> pair, string message)
        {
            foreach (var behaviour in pair.Item1.GetComponents<MonoBehaviour>().Where(Live)) Send(behaviour, message, pair.Item2);
            foreach (var behaviour in pair.Item2.GetComponents<MonoBehaviour>().Where(Live)) Send(behaviour, message, pair.Item1);
        }

        /// <summary>
        /// Destroyed behaviours get no OnDestroy message in this stub, unlike Unity.
        /// </summary>
        static void FlushDestroys()
        {
            var pending = PendingDestroy.ToArray();
            PendingDestroy.Clear();
            foreach (var obj in pending)
            {
                var gameObject = obj as GameObject;
                if (gameObject != null)
                {
                    if (gameObject.transform.parent != null) gameObject.transform.SetParentLocal(null);
                    DestroyHierarchy(gameObject);
                }
                else if (obj is Component)
                {
                    var component = (Component)obj;
                    component._destroyed = true;
                    component.gameObject._components.Remove(component);
                    Components.Remove(component);
                }
                else obj._destroyed = true;
            }
        }

        static void DestroyHierarchy(GameObject gameObject)
        {
            foreach (var child in gameObject.transform._children.ToArray()) DestroyHierarchy(child.gameObject);
            foreach (var behaviour in gameObject.GetComponents<MonoBehaviour>()) behaviour.StopAllCoroutines();
            foreach (var component in gameObject._components)
            {
                component._destroyed = true;
                Components.Remove(component);
            }
            gameObject._destroyed = true;
            Objects.Remove(gameObject);
        }
    }
}
