// Stand-in for the Unity engine (UnityEngine): Object (null semantics, Instantiate, Destroy) and GameObject.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            // This is plain reference equality; Unity's Equals follows the same rules as ==, so a
            // destroyed object equals null there.
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static Object Instantiate(Object original)
        {
            return Clone(original, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // rotation is ignored here, while Unity gives the clone that rotation.
            return Clone(original, position);
        }

        public static void Destroy(Object obj)
        {
            if (obj) Engine.pendingDestroys.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.keepOnLoad = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            // Only components are searched, so asking for GameObject gives an empty array here,
            // where Unity returns the active GameObjects.
            foreach (GameObject go in Engine.SceneObjects) {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components) {
                    if (c is T t) found.Add(t);
                }
            }
            return found.ToArray();
        }

        // Clones the hierarchy of a GameObject (or of a component's GameObject) into the scene; fields of the
        // clones' components are copied, and references into the cloned hierarchy lead to the clones.
        private static Object Clone(Object original, Vector3? position)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component[]> pairs = new List<Component[]>();
            GameObject root = CloneObject(source, null, map, pairs);
            root.name = source.name + "(Clone)";
            root.transform.localPosition = position ?? source.transform.position;
            foreach (Component[] pair in pairs) {
                CopyFields(pair[0], pair[1], map);
            }
            if (!Engine.building && root.activeInHierarchy) {
                Engine.Wake(Engine.ActiveComponents(root));
            }
            return map[original];
        }

        private static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component[]> pairs)
        {
            GameObject clone = new GameObject(source.name);
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.activeSelf = source.activeSelf;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localScale = source.transform.localScale;
            if (parent != null) clone.transform.Attach(parent);
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component c in source.components) {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType());
                clone.Attach(copy);
                map[c] = copy;
                pairs.Add(new Component[] { c, copy });
            }
            foreach (Transform child in source.transform.children) {
                CloneObject(child.gameObject, clone.transform, map, pairs);
            }
            return clone;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).isEnabled = b.isEnabled;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
                // Every instance field, private ones too, is copied unless it is marked
                // NonSerialized, and lists or other plain objects stay shared between original and
                // clone; Unity copies only serialized fields and gives the clone its own copies of
                // them.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    object value = f.GetValue(from);
                    Object o = value as Object;
                    Object mapped;
                    if (!ReferenceEquals(o, null) && map.TryGetValue(o, out mapped)) value = mapped;
                    f.SetValue(to, value);
                }
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefabRoot;
        internal bool keepOnLoad;

        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; internal set; }
        public Transform transform { get; private set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        internal bool isPrefab
        {
            get { return transform.root.gameObject.prefabRoot; }
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool live = !destroyed && !isPrefab && !Engine.building;
            List<Component> before = value ? null : Engine.ActiveComponents(this);
            activeSelf = value;
            if (!live) return;
            if (value && activeInHierarchy) Engine.Wake(Engine.ActiveComponents(this));
            if (!value) Engine.Deactivate(before);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) {
                if (c is T t) return t;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in Engine.ActiveComponents(this)) {
                if (c is T t) found.Add(t);
            }
            return found.ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T));
            Attach(c);
            if (!Engine.building && !isPrefab && activeInHierarchy) {
                Engine.Wake(new List<Component> { c });
            }
            return c;
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (!CallOnBehaviours(methodName, value)) {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // Calls the method (public or private; one parameter taking arg, or none) on each enabled
        // MonoBehaviour of this object, if the object is active. Returns whether any had it.
        internal bool CallOnBehaviours(string method, object arg)
        {
            bool any = false;
            if (!activeInHierarchy) return false;
            foreach (Component c in components.ToArray()) {
                MonoBehaviour mb = c as MonoBehaviour;
                // Disabled behaviours are skipped here, while Unity's SendMessage also calls
                // methods on disabled ones.
                if (mb && mb.enabled && mb.Call(method, arg)) any = true;
            }
            return any;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.SceneObjects) {
                // The whole name must match here; Unity's Find also takes a path with slashes
                // through the hierarchy.
                if (go.name == name && go.activeInHierarchy) return go;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Engine.SceneObjects) {
                if (go.tag == tag && go.activeInHierarchy) found.Add(go);
            }
            return found.ToArray();
        }

        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
    }
}
