// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour (messages, coroutines, Invoke), HideInInspector.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        // Called for every component of an object each time the object becomes active in the hierarchy.
        internal virtual void OnActivated()
        {
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        public void SendMessage(string methodName, object value = null)
        {
            gameObject.SendMessage(methodName, value);
        }

        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        // On an awoken behaviour of an active object, enabling calls OnEnable and disabling OnDisable.
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb && mb.awoken && gameObject.activeInHierarchy) mb.Call(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        // Runs the routine at once up to its first yield.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        // Calls the named method (private ones included) after the delay of scaled time, if this still exists.
        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.PendingInvoke { target = this, method = methodName, due = Time.now + time });
        }

        // Calls a message method found by name (with one parameter taking arg, or none); logs what it throws.
        // A method that returns an IEnumerator runs as a coroutine. Returns whether the method exists.
        internal bool Call(string method, object arg = null)
        {
            MethodInfo m = Engine.FindMethod(GetType(), method);
            if (m == null) return false;
            try {
                object[] args = m.GetParameters().Length == 1 ? new object[] { arg } : null;
                object result = m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
                if (result is IEnumerator routine) StartCoroutine(routine);
            } catch (Exception e) {
                Debug.LogException(e);
            }
            return true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }
}
