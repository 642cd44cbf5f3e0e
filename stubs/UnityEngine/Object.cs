// Stand-in for the Unity engine's Object: naming, the destroyed-is-null test, Instantiate, Destroy and the finders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Thrown on reading a destroyed object's state.</summary>
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class Object
    {
        static int nextId = 1;
        readonly int instanceId = nextId++;
        [NonSerialized] internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) { return IsNull(a) && IsNull(b); }
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object && this == (Object)o; }
        public override int GetHashCode() { return instanceId; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, position, rotation);
        }

        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float delay)
        {
            if (obj) { World.ScheduleDestroy(obj, delay); }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A component or child object marks its root as kept here, unlike Unity, which keeps
            // only root objects and logs a warning for any other.
            if (go) { go.transform.root.gameObject.keptOnLoad = true; }
        }

        /// <summary>Components of the type on active objects only, in the order the objects were made.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in World.Objects())
            {
                if (!go.activeInHierarchy) { continue; }
                if (type.IsInstanceOfType(go)) { found.Add(go); }
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c) && c) { found.Add(c); }
                }
            }
            return found.ToArray();
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }
    }
}
