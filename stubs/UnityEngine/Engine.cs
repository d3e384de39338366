// Stand-in for the engine's player loop: the life-cycle messages called by name (Awake, OnEnable,
// Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationPause, the 2D trigger
// and collision messages), coroutines, Destroy at frame end, scene loading, and the public frame
// entry that the host program and the tests call. It is the only type here that the engine does
// not expose by this name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum ContactKind
    {
        Enter,
        Stay,
        Exit
    }

    public static class Engine
    {
        private const BindingFlags MethodFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly List<GameObject> _roots = new List<GameObject>();
        private static readonly List<MonoBehaviour> _live = new List<MonoBehaviour>();
        private static readonly List<Object> _destroyQueue = new List<Object>();
        private static readonly List<GameObject> _loadedRoots = new List<GameObject>();
        private static readonly Dictionary<string, Action> _sceneBuilders = new Dictionary<string, Action>();
        private static readonly List<KeyValuePair<string, AsyncOperation>> _pendingScenes = new List<KeyValuePair<string, AsyncOperation>>();
        private static readonly List<Tuple<GameObject, GameObject>> _contacts = new List<Tuple<GameObject, GameObject>>();
        private static readonly Dictionary<Tuple<Type, string>, MethodInfo> _methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
        private static int _loading;

        /// <summary>Every message the engine logged, in order (Debug.Log and friends, exceptions in scripts).</summary>
        public static readonly List<string> LogEntries = new List<string>();

        public static bool QuitRequested { get; internal set; }

        public static bool EchoLog { get; set; } = true;

        internal static IEnumerable<GameObject> Roots
        {
            get { return _roots; }
        }

        /// <summary>The scene objects that are not assets, in creation order.</summary>
        public static IEnumerable<GameObject> SceneRoots
        {
            get { return _roots.Where(r => !r.IsAsset && !r.IsDestroyed).ToArray(); }
        }

        internal static void AddRoot(GameObject go)
        {
            if (!_roots.Contains(go))
            {
                _roots.Add(go);
            }
            if (_loading > 0 && !_loadedRoots.Contains(go))
            {
                _loadedRoots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            _roots.Remove(go);
        }

        /// <summary>Marks a root object as an asset holder: its objects never run and are never found.</summary>
        public static void MarkAsAsset(GameObject root)
        {
            root.IsAsset = true;
            root.KeptOnLoad = true;
        }

        internal static void Log(LogType type, string message)
        {
            LogEntries.Add(type + ": " + message);
            if (EchoLog)
            {
                Console.WriteLine(type == LogType.Log ? message : "[" + type + "] " + message);
            }
        }

        // ---------------------------------------------------------------- messages

        private static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            var key = Tuple.Create(type, name + "/" + parameterCount);
            MethodInfo found;
            if (_methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethods(MethodFlags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethod);
                if (found != null)
                {
                    break;
                }
            }
            _methods[key] = found;
            return found;
        }

        private static bool Call(Component target, string name, params object[] args)
        {
            var method = FindMethod(target.GetType(), name, args.Length);
            if (method == null)
            {
                return false;
            }
            try
            {
                method.Invoke(target, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }

        internal static void SendMessage(GameObject go, string methodName)
        {
            var received = false;
            foreach (var mb in go.Components.OfType<MonoBehaviour>().ToArray())
            {
                received |= Call(mb, methodName);
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // ---------------------------------------------------------------- life cycle

        private static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (mb.IsDestroyed || !mb.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!mb.Awoken)
            {
                mb.Awoken = true;
                _live.Add(mb);
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.EnableCalled && !mb.IsDestroyed && mb.gameObject.activeInHierarchy)
            {
                mb.EnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (mb.EnableCalled)
            {
                mb.EnableCalled = false;
                Call(mb, "OnDisable");
            }
        }

        internal static void ComponentAdded(Component component)
        {
            var mb = component as MonoBehaviour;
            if (mb != null && _loading == 0 && mb.gameObject.activeInHierarchy)
            {
                AwakeAndEnable(mb);
            }
        }

        internal static void BehaviourEnabledChanged(Behaviour behaviour)
        {
            var mb = behaviour as MonoBehaviour;
            if (mb == null || !mb.Awoken || !mb.gameObject.activeInHierarchy)
            {
                return;
            }
            if (mb.enabled)
            {
                AwakeAndEnable(mb);
            }
            else
            {
                Disable(mb);
            }
        }

        internal static void HierarchyActivationChanged(GameObject go, bool wasActive)
        {
            if (_loading > 0)
            {
                return;
            }
            var isActive = go.activeInHierarchy;
            if (isActive == wasActive)
            {
                return;
            }
            if (isActive)
            {
                Activate(go);
            }
            else
            {
                foreach (var t in go.transform.Walk())
                {
                    foreach (var component in t.gameObject.Components.ToArray())
                    {
                        var mb = component as MonoBehaviour;
                        if (mb != null)
                        {
                            Disable(mb);
                            mb.StopAllCoroutines();
                        }
                        var animator = component as Animator;
                        if (animator != null)
                        {
                            animator.ResetParameters();
                        }
                    }
                }
            }
        }

        /// <summary>An object was just created active (Instantiate): its scripts wake now, unless a scene is loading.</summary>
        internal static void Activated(GameObject go)
        {
            if (_loading == 0 && go.activeInHierarchy)
            {
                Activate(go);
            }
        }

        private static void Activate(GameObject go)
        {
            foreach (var t in go.transform.Walk())
            {
                foreach (var mb in t.gameObject.Components.OfType<MonoBehaviour>().ToArray())
                {
                    AwakeAndEnable(mb);
                }
            }
        }

        // ---------------------------------------------------------------- destroy

        internal static void QueueDestroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !obj.IsDestroyed && !_destroyQueue.Contains(obj))
            {
                _destroyQueue.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.IsDestroyed)
            {
                return;
            }
            var go = obj as GameObject;
            if (go != null)
            {
                var all = go.transform.Walk().Select(t => t.gameObject).ToArray();
                foreach (var g in all)
                {
                    foreach (var mb in g.Components.OfType<MonoBehaviour>().ToArray())
                    {
                        Disable(mb);
                    }
                }
                foreach (var g in all)
                {
                    foreach (var mb in g.Components.OfType<MonoBehaviour>().ToArray())
                    {
                        DestroyBehaviour(mb);
                    }
                }
                foreach (var g in all)
                {
                    foreach (var c in g.Components)
                    {
                        c.IsDestroyed = true;
                    }
                    g.IsDestroyed = true;
                }
                go.transform.DetachFromParent();
                _roots.Remove(go);
                _contacts.RemoveAll(p => p.Item1.IsDestroyed || p.Item2.IsDestroyed);
                return;
            }
            var component = obj as Component;
            if (component != null)
            {
                var behaviour = component as MonoBehaviour;
                if (behaviour != null)
                {
                    Disable(behaviour);
                    DestroyBehaviour(behaviour);
                }
                component.IsDestroyed = true;
                component.gameObject.Components.Remove(component);
                return;
            }
            obj.IsDestroyed = true;
        }

        private static void DestroyBehaviour(MonoBehaviour mb)
        {
            mb.StopAllCoroutines();
            if (mb.Awoken && !mb.IsDestroyed)
            {
                Call(mb, "OnDestroy");
            }
            mb.IsDestroyed = true;
            _live.Remove(mb);
        }

        // ---------------------------------------------------------------- scenes

        /// <summary>Registers the builder that creates a scene's objects, as the engine's scene loader would.</summary>
        public static void RegisterScene(string sceneName, Action builder)
        {
            _sceneBuilders[sceneName] = builder;
        }

        internal static AsyncOperation QueueSceneLoad(string sceneName, LoadSceneMode mode)
        {
            var operation = new AsyncOperation();
            _pendingScenes.Add(new KeyValuePair<string, AsyncOperation>((mode == LoadSceneMode.Single ? "S:" : "A:") + sceneName, operation));
            return operation;
        }

        /// <summary>Loads a scene now: Single mode destroys the scene objects not kept by DontDestroyOnLoad.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Action builder;
            if (!_sceneBuilders.TryGetValue(sceneName, out builder))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (var root in _roots.ToArray())
                {
                    if (!root.KeptOnLoad && !root.IsAsset)
                    {
                        DestroyNow(root);
                    }
                }
            }
            BeginLoad();
            try
            {
                builder();
            }
            finally
            {
                EndLoad();
            }
        }

        /// <summary>Objects created until EndLoad are wired first and started together, as in a scene load.</summary>
        public static void BeginLoad()
        {
            _loading++;
        }

        public static void EndLoad()
        {
            if (--_loading > 0)
            {
                return;
            }
            var loaded = _loadedRoots.ToArray();
            _loadedRoots.Clear();
            foreach (var root in loaded)
            {
                if (!root.IsDestroyed && root.activeInHierarchy && root.transform.parent == null)
                {
                    Activate(root);
                }
            }
        }

        // ---------------------------------------------------------------- frames

        /// <summary>Runs one frame of the given length in seconds.</summary>
        public static void RunFrame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();

            foreach (var mb in _live.ToArray())
            {
                if (!mb.Started && !mb.IsDestroyed && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    mb.Started = true;
                    Call(mb, "Start");
                }
            }

            // FixedUpdate runs exactly once per frame in this stub, whatever deltaTime is, while
            // Unity runs it zero or more times per frame on its fixed timestep.
            RunPass("FixedUpdate");
            Rigidbody2D.Simulate(deltaTime);
            foreach (var pair in _contacts.ToArray())
            {
                DeliverContact(pair.Item1, pair.Item2, "Stay");
            }

            RunPass("Update");

            foreach (var mb in _live.ToArray())
            {
                if (!mb.IsDestroyed && mb.Coroutines.Count > 0 && mb.gameObject.activeInHierarchy)
                {
                    foreach (var coroutine in mb.Coroutines.ToArray())
                    {
                        coroutine.Resume();
                    }
                }
            }

            RunPass("LateUpdate");
            Animator.TickAll(deltaTime);
            Input.EndFrame();

            foreach (var obj in _destroyQueue.ToArray())
            {
                DestroyNow(obj);
            }
            _destroyQueue.Clear();

            while (_pendingScenes.Count > 0)
            {
                var pending = _pendingScenes[0];
                _pendingScenes.RemoveAt(0);
                LoadScene(pending.Key.Substring(2), pending.Key[0] == 'S' ? LoadSceneMode.Single : LoadSceneMode.Additive);
                pending.Value.Complete();
            }
        }

        private static void RunPass(string message)
        {
            foreach (var mb in _live.ToArray())
            {
                if (mb.Started && !mb.IsDestroyed && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    Call(mb, message);
                }
            }
        }

        // ---------------------------------------------------------------- device events

        /// <summary>The app goes to the background (true) or returns (false).</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (var mb in _live.ToArray())
            {
                if (!mb.IsDestroyed && mb.gameObject.activeInHierarchy)
                {
                    Call(mb, "OnApplicationPause", paused);
                }
            }
        }

        /// <summary>A 2D physics contact between two objects: Enter begins it (Stay is then sent every
        /// frame), Stay sends a single stay message, Exit ends it.</summary>
        public static void ReportContact(GameObject a, GameObject b, ContactKind kind)
        {
            var existing = _contacts.FirstOrDefault(p => (p.Item1 == a && p.Item2 == b) || (p.Item1 == b && p.Item2 == a));
            switch (kind)
            {
                case ContactKind.Enter:
                    if (existing == null)
                    {
                        _contacts.Add(Tuple.Create(a, b));
                    }
                    DeliverContact(a, b, "Enter");
                    break;
                case ContactKind.Stay:
                    DeliverContact(a, b, "Stay");
                    break;
                case ContactKind.Exit:
                    if (existing != null)
                    {
                        _contacts.Remove(existing);
                    }
                    DeliverContact(a, b, "Exit");
                    break;
            }
        }

        private static void DeliverContact(GameObject a, GameObject b, string phase)
        {
            if (!a || !b || !a.activeInHierarchy || !b.activeInHierarchy)
            {
                return;
            }
            var colliderA = a.GetComponent<Collider2D>();
            var colliderB = b.GetComponent<Collider2D>();
            var isTrigger = (colliderA != null && colliderA.isTrigger) || (colliderB != null && colliderB.isTrigger);
            Deliver(a, b, colliderB, isTrigger, phase);
            Deliver(b, a, colliderA, isTrigger, phase);
        }

        private static void Deliver(GameObject receiver, GameObject other, Collider2D otherCollider, bool isTrigger, string phase)
        {
            foreach (var mb in receiver.Components.OfType<MonoBehaviour>().ToArray())
            {
                // Disabled scripts get no contact message in this stub, unlike Unity, which sends
                // trigger and collision messages to disabled MonoBehaviours too.
                if (mb.IsDestroyed || !mb.enabled || !receiver.activeInHierarchy)
                {
                    continue;
                }
                if (isTrigger)
                {
                    Call(mb, "OnTrigger" + phase + "2D", otherCollider ?? Collider2D.Detached(other));
                }
                else
                {
                    Call(mb, "OnCollision" + phase + "2D", new Collision2D(other));
                }
            }
        }
    }
}
