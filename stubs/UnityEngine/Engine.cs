// Stand-in for the Unity engine (UnityEngine): the driver Engine that the example and the tests use (scene, prefabs,
// level loading, frames, keys and touches), and the engine's life cycle of objects and behaviours.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class PendingInvoke
        {
            public MonoBehaviour target;
            public string method;
            public double due;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static int? pendingLevel;
        // True while a level is built (and before the first one): nothing is awoken then.
        internal static bool building = true;
        private static Action levelBuilder;
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static bool QuitRequested { get; internal set; }

        // Every scene object, active or not (prefabs are not in the scene).
        public static IEnumerable<GameObject> SceneObjects
        {
            get { return objects.FindAll(o => !o.destroyed && !o.isPrefab); }
        }

        public static void Reset()
        {
            foreach (GameObject go in objects) {
                MarkDestroyed(go);
            }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            pendingLevel = null;
            building = true;
            levelBuilder = null;
            QuitRequested = false;
            Application.targetFrameRate = 0;
            AudioListener.volume = 1;
            Time.Reset();
            Input.Reset();
        }

        // A new prefab root; objects parented under it are prefab objects too.
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            go.prefabRoot = true;
            return go;
        }

        public static void LoadFirstLevel(Action build)
        {
            levelBuilder = build;
            BuildLevel(new HashSet<GameObject>());
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.frameLength);
            for (int i = 0; i < frames && !QuitRequested; i++) {
                Frame();
            }
        }

        public static void Frame()
        {
            Time.Advance();
            Input.Advance();
            foreach (MonoBehaviour b in Behaviours()) {
                if (b && !b.started && b.awoken && b.enabled && b.gameObject.activeInHierarchy) {
                    b.started = true;
                    b.Call("Start");
                }
            }
            // FixedUpdate runs exactly once per frame, and the 2D physics steps by that frame's
            // deltaTime; Unity instead runs FixedUpdate and its physics step zero or more times
            // per frame, at a fixed timestep of its own.
            Send("FixedUpdate");
            Physics2DWorld.Step(Time.deltaTime);
            Send("Update");
            foreach (Coroutine c in coroutines.ToArray()) {
                if (!c.done && !c.owner) c.Stop();
                else if (!c.done && c.Ready()) c.Step();
            }
            foreach (PendingInvoke i in invokes.OrderBy(i => i.due).ToArray()) {
                if (Time.now < i.due - 1e-6) continue;
                invokes.Remove(i);
                if (i.target && !i.target.Call(i.method)) {
                    Debug.LogError("Trying to Invoke method: " + i.target.GetType() + "." + i.method + " couldn't be called.");
                }
            }
            Send("LateUpdate");
            // Coroutines waiting on WaitForEndOfFrame resume right after LateUpdate, since nothing
            // is rendered here; Unity resumes them only after the frame has been rendered.
            foreach (Coroutine c in coroutines.ToArray()) {
                if (!c.done && !c.owner) c.Stop();
                else if (!c.done && c.atEndOfFrame) c.Step();
            }
            Object[] doomed = pendingDestroys.ToArray();
            pendingDestroys.Clear();
            foreach (Object o in doomed) {
                DestroyNow(o);
            }
            if (pendingLevel != null) LoadLevel();
        }

        public static void KeyDown(KeyCode key)
        {
            Input.KeyDown(key);
        }

        public static void KeyUp(KeyCode key)
        {
            Input.KeyUp(key);
        }

        public static void TouchBegin(int fingerId, Vector2 screenPos)
        {
            Input.TouchBegin(fingerId, screenPos);
        }

        public static void TouchMove(int fingerId, Vector2 screenPos)
        {
            Input.TouchMove(fingerId, screenPos);
        }

        public static void TouchEnd(int fingerId)
        {
            Input.TouchEnd(fingerId);
        }

        // Destroys what DontDestroyOnLoad did not keep, builds the level again, wakes it and tells the survivors.
        private static void LoadLevel()
        {
            int level = pendingLevel.Value;
            pendingLevel = null;
            HashSet<GameObject> kept = new HashSet<GameObject>(objects.Where(o => o.keepOnLoad).Select(o => o.transform.root.gameObject));
            foreach (GameObject go in SceneObjects) {
                if (go.transform.parent == null && !kept.Contains(go)) DestroyNow(go);
            }
            HashSet<GameObject> survivors = new HashSet<GameObject>(SceneObjects);
            BuildLevel(survivors);
            foreach (GameObject go in survivors) {
                if (go) go.CallOnBehaviours("OnLevelWasLoaded", level);
            }
        }

        private static void BuildLevel(HashSet<GameObject> survivors)
        {
            building = true;
            levelBuilder();
            building = false;
            List<Component> fresh = new List<Component>();
            foreach (GameObject go in SceneObjects) {
                if (!survivors.Contains(go) && go.activeInHierarchy) fresh.AddRange(go.components);
            }
            Wake(fresh);
        }

        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects) {
                if (go.activeInHierarchy) list.AddRange(go.components.OfType<MonoBehaviour>());
            }
            return list;
        }

        private static void Send(string method)
        {
            foreach (MonoBehaviour b in Behaviours()) {
                if (b && b.started && b.enabled && b.gameObject.activeInHierarchy) b.Call(method);
            }
        }

        // Components of the objects of a hierarchy that are active in it.
        internal static List<Component> ActiveComponents(GameObject root)
        {
            List<Component> list = new List<Component>();
            if (root.activeInHierarchy) CollectActive(root, list);
            return list;
        }

        private static void CollectActive(GameObject go, List<Component> list)
        {
            list.AddRange(go.components);
            foreach (Transform child in go.transform.children) {
                if (child.gameObject.activeSelf) CollectActive(child.gameObject, list);
            }
        }

        // Components that became active: OnActivated for each, then Awake (once per behaviour), then OnEnable.
        internal static void Wake(List<Component> components)
        {
            foreach (Component c in components) {
                c.OnActivated();
            }
            List<MonoBehaviour> behaviours = components.OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in behaviours) {
                if (b && !b.awoken && b.gameObject.activeInHierarchy) {
                    b.awoken = true;
                    b.Call("Awake");
                }
            }
            foreach (MonoBehaviour b in behaviours) {
                if (b && b.awoken && b.enabled && b.gameObject.activeInHierarchy) b.Call("OnEnable");
            }
        }

        // Components that stopped being active: their coroutines stop and enabled behaviours get OnDisable.
        internal static void Deactivate(List<Component> components)
        {
            HashSet<Component> set = new HashSet<Component>(components);
            StopCoroutines(c => set.Contains(c.owner));
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>()) {
                if (b && b.awoken && b.enabled) b.Call("OnDisable");
            }
        }

        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines.FindAll(which)) {
                c.Stop();
            }
        }

        private static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject go) {
                Deactivate(ActiveComponents(go));
                go.transform.Attach(null);
                MarkDestroyed(go);
                objects.RemoveAll(x => x.destroyed);
            } else if (o is Component c) {
                if (c.gameObject.activeInHierarchy) Deactivate(new List<Component> { c });
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            } else {
                o.destroyed = true;
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) {
                c.destroyed = true;
            }
            foreach (Transform child in go.transform.children) {
                MarkDestroyed(child.gameObject);
            }
        }

        // A message method by name, private or public, declared in the behaviour's class or a base class.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo found;
            if (methods.TryGetValue((type, name), out found)) return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType) {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1);
            }
            methods[(type, name)] = found;
            return found;
        }
    }
}
