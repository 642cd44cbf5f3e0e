// Stand-in for the Unity engine's GameObject, Component, Behaviour and MonoBehaviour, with the engine's lifecycle calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool keptOnLoad;
        Transform myTransform;
        bool active = true;

        /// <summary>
        /// Any string can be set here, while Unity throws when the tag is not defined in its tag
        /// list.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            bool rect = Array.IndexOf(types, typeof(RectTransform)) >= 0;
            myTransform = rect ? new RectTransform() : new Transform();
            Attach(myTransform);
            World.Register(this);
            foreach (Type t in types)
            {
                if (!typeof(Transform).IsAssignableFrom(t)) { AddComponent(t); }
            }
        }

        public Transform transform { get { return myTransform; } }
        public bool activeSelf { get { return active; } }
        /// <summary>Not loaded while the scene is being unloaded.</summary>
        public SceneManagement.Scene scene { get { return new SceneManagement.Scene { buildIndex = World.activeScene, isLoaded = !World.unloading }; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && (myTransform.parent == null || myTransform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) { return; }
            active = value;
            World.Activate(this);
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour) { World.Activate(this, false); }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) { if (c is T && c) { return (T)(object)c; } }
            return default(T);
        }
        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components) { if (c is T && c) { list.Add((T)(object)c); } }
            return list.ToArray();
        }
        public Component[] GetComponents(Type type)
        {
            return Array.FindAll(components.ToArray(), c => type.IsInstanceOfType(c) && c);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            foreach (GameObject go in World.Tree(this))
            {
                if (includeInactive || go.activeInHierarchy) { list.AddRange(go.GetComponents<T>()); }
            }
            return list.ToArray();
        }
        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }
        /// <summary>
        /// A tag that no object carries, or one never defined, gives an empty array here (and null
        /// from FindGameObjectWithTag), unlike Unity, which throws a UnityException for a tag that
        /// is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return World.Objects().FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }

        /// <summary>Reaches every MonoBehaviour of an active object, disabled ones too.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component c in components.ToArray())
                {
                    if (c is MonoBehaviour && World.Send((MonoBehaviour)c, methodName, value)) { received = true; }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            { Debug.LogError("SendMessage " + methodName + " has no receiver!"); }
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public bool CompareTag(string tag) { return owner.CompareTag(tag); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                if (this is MonoBehaviour) { World.Refresh((MonoBehaviour)this); }
            }
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal int resumeFrame;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, live;
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Runs to the first yield at once; each `yield return` waits for the next frame.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine { routine = routine, resumeFrame = Time.frameCount + 1 };
            if (World.Step(co)) { coroutines.Add(co); }
            return co;
        }
    }
}
