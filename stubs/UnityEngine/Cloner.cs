// Stand-in for the Unity engine's Instantiate: copies a hierarchy and its serialized fields, pointing inner references at their copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position = null, Quaternion? rotation = null)
        {
            if (!original) { throw new ArgumentException("The Object you want to instantiate is null."); }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy;
            World.quiet++;
            try
            {
                copy = CopyTree(source, null, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component) { CopyFields(pair.Key, pair.Value, map); }
                }
                copy.name = source.name + "(Clone)";
                copy.transform.localPosition = position ?? source.transform.position;
                copy.transform.localRotation = rotation ?? source.transform.rotation;
            }
            finally { World.quiet--; }
            World.Activate(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (!(c is Transform)) { map[c] = copy.AddComponent(c.GetType()); }
            }
            if (parent != null) { copy.transform.SetParent(parent, false); }
            foreach (Transform child in source.transform.children) { CopyTree(child.gameObject, copy.transform, map); }
            return copy;
        }

        /// <summary>Engine components keep all their state; scripts keep public and [SerializeField] fields, the rest starts fresh.</summary>
        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine") && t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) { continue; }
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) { continue; }
                    object value;
                    if (Copy(f.GetValue(from), map, out value)) { f.SetValue(to, value); }
                }
            }
        }

        static bool Copy(object value, Dictionary<Object, Object> map, out object result)
        {
            result = value;
            if (value == null || value is string || value.GetType().IsValueType) { return true; }
            Object obj = value as Object;
            if (obj != null)
            {
                Object mapped;
                if (map.TryGetValue(obj, out mapped)) { result = mapped; }
                return true;
            }
            if (value is Array)
            {
                Array source = (Array)value, copy = Array.CreateInstance(value.GetType().GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++) { object e; Copy(source.GetValue(i), map, out e); copy.SetValue(e, i); }
                result = copy;
                return true;
            }
            if (value is IList && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value) { object e; Copy(item, map, out e); copy.Add(e); }
                result = copy;
                return true;
            }
            if (value.GetType().IsSerializable)
            {
                result = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, result, map);
                return true;
            }
            return false;
        }
    }
}
