// Stand-in for Unity's UnityEngine.Object: names, Unity's null semantics, Instantiate, Destroy and the object look-ups.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name = "";
        internal bool destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (other != null && o == null)
            {
                return false;
            }
            return this == o;
        }

        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Gives the short type name, as "Enemy (GameObject)"; Unity writes the full name, as
        /// "Enemy (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
            {
                EngineLoop.QueueDestroy(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.keepOnLoad = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>(false);
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            return FindObjectsOfType(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type, bool includeInactive = false)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in EngineLoop.Objects)
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component c in go.components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null, false, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Instantiate(original, parent, false, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, null, true, (go) => { go.transform.position = position; go.transform.rotation = rotation; });
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Instantiate(original, parent, true, (go) => { go.transform.position = position; go.transform.rotation = rotation; });
        }

        private static T Instantiate<T>(T original, Transform parent, bool worldPlaced, Action<GameObject> place) where T : Object
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // An object with no GameObject, such as a Material or ScriptableObject, gets a
                // shallow member copy that keeps the same name and shares arrays and other
                // references; Unity copies its serialized arrays and lists and appends "(Clone)"
                // to the name.
                return (T)((object)original).GetType().GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneHierarchy(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map.ToList())
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            if (parent != null)
            {
                clone.transform.SetParentSilently(parent, false);
            }
            if (place != null)
            {
                place(clone);
            }
            EngineLoop.Register(clone);
            if (original is GameObject)
            {
                return (T)(object)clone;
            }
            return (T)map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
        {
            GameObject clone = new GameObject(source.name, false);
            map[source] = clone;
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.activeSelfField = source.activeSelf;
            foreach (Component c in source.components)
            {
                if (c.destroyed)
                {
                    continue;
                }
                Component copy = c is Transform && c.GetType() == clone.transform.GetType() ? clone.transform : clone.AttachComponent(c.GetType());
                map[c] = copy;
            }
            Transform t = clone.transform;
            t.localPositionField = source.transform.localPositionField;
            t.localRotationField = source.transform.localRotationField;
            t.localScaleField = source.transform.localScaleField;
            foreach (Transform child in source.transform.children.ToList())
            {
                GameObject childClone = CloneHierarchy(child.gameObject, map);
                childClone.transform.SetParentSilently(t, false);
            }
            return clone;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type type = from.GetType(); type != null && type != typeof(Object); type = type.BaseType)
            {
                bool engineLevel = type.Assembly == typeof(Object).Assembly;
                if (type == typeof(Component) || type == typeof(Transform))
                {
                    continue;
                }
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engineType && !engineLevel && !IsSerialized(field))
                    {
                        continue;
                    }
                    field.SetValue(to, CloneValue(field.GetValue(from), map));
                }
            }
        }

        /// <summary>
        /// As Unity's serializer does for a new script: null serialized strings, arrays, lists, events and
        /// [Serializable] classes are created empty.
        /// </summary>
        internal static void InitSerializedFields(Component component)
        {
            for (Type type = component.GetType(); type != null && type.Assembly != typeof(Object).Assembly; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type t = field.FieldType;
                    if (!IsSerialized(field) || field.GetValue(component) != null || typeof(Object).IsAssignableFrom(t))
                    {
                        continue;
                    }
                    if (t == typeof(string))
                    {
                        field.SetValue(component, "");
                    }
                    else if (t.IsArray)
                    {
                        field.SetValue(component, Array.CreateInstance(t.GetElementType(), 0));
                    }
                    else if ((t.IsGenericType || typeof(Events.UnityEventBase).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false))
                        && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                    {
                        field.SetValue(component, Activator.CreateInstance(t));
                    }
                }
            }
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsNotSerialized || field.IsInitOnly || typeof(Delegate).IsAssignableFrom(field.FieldType))
            {
                return false;
            }
            if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() != typeof(List<>))
            {
                return false;
            }
            return field.IsPublic || field.IsDefined(typeof(SerializeField), false);
        }

        private static object CloneValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            object mapped;
            if (value is Object)
            {
                return map.TryGetValue(value, out mapped) ? mapped : value;
            }
            if (value is Events.UnityEventBase)
            {
                return Activator.CreateInstance(value.GetType());
            }
            if (value is Array)
            {
                Array array = (Array)value;
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CloneValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList && value.GetType().IsGenericType)
            {
                IList list = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value)
                {
                    list.Add(CloneValue(item, map));
                }
                return list;
            }
            if (value is IDictionary && value.GetType().IsGenericType)
            {
                IDictionary dictionary = (IDictionary)Activator.CreateInstance(value.GetType());
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    dictionary[entry.Key] = CloneValue(entry.Value, map);
                }
                return dictionary;
            }
            // A [Serializable] class is copied with all its fields, private unmarked ones
            // included, and one instance reached twice stays one shared copy through map; Unity
            // copies only its serialized fields and makes a separate copy for each reference.
            if (value.GetType().IsDefined(typeof(SerializableAttribute), false))
            {
                if (map.TryGetValue(value, out mapped))
                {
                    return mapped;
                }
                object copy = Activator.CreateInstance(value.GetType(), true);
                map[value] = copy;
                CopyPlainFields(value, copy, map);
                return copy;
            }
            // Any other class instance is passed on by reference, so original and clone share it;
            // Unity does not serialize a field of such a type, so the clone keeps the value its
            // own initializer gave.
            return value;
        }

        private static void CopyPlainFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type type = from.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    field.SetValue(to, CloneValue(field.GetValue(from), map));
                }
            }
        }
    }

    public class ScriptableObject : Object
    {
    }
}
