// Stand-in for the Unity engine: Object, the base of engine objects, with Instantiate (a clone of
// a GameObject's hierarchy whose references into it point at the clones) and Destroy (at the end
// of the frame); ScriptableObject, Sprite and Material assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static GameObject Instantiate(GameObject original)
        {
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject clone = CloneTree(original, map);
            clone.name = original.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map);
            }
            clone.transform.Attach(null);
            Host.Awaken(clone);
            return clone;
        }

        /// <summary>
        /// Takes only a GameObject, while Unity's Destroy accepts any Object, components included,
        /// and an optional delay.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            Host.destroyQueue.Add(obj);
        }

        private static GameObject CloneTree(GameObject original, Dictionary<object, object> map)
        {
            GameObject clone = new GameObject(original.name, false);
            clone.SetActiveSelf(original.activeSelf);
            map[original] = clone;
            foreach (Component c in original.components)
            {
                Component copy = c is Transform ? clone.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                if (!(c is Transform))
                    clone.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in original.transform.children)
            {
                CloneTree(child.gameObject, map).transform.Attach(clone.transform);
            }
            return clone;
        }

        // Copies the serialized fields (public or [SerializeField], not static or [NonSerialized]),
        // as the engine's serializer does; the others keep their initial values.
        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            // A null field stays null here, whereas Unity's serializer fills a null field of a
            // serializable class with a new instance when it copies.
            if (value == null)
                return null;
            Type t = value.GetType();
            // Delegate fields are copied too, and those bound to a cloned object are retargeted;
            // Unity does not serialize delegates, so in Unity such a field keeps its initial value
            // in the clone.
            if (value is Object || value is Delegate)
            {
                object target = value is Delegate d ? d.Target : value;
                if (target == null || !map.TryGetValue(target, out object mapped))
                    return value;
                return value is Delegate del ? Delegate.CreateDelegate(t, mapped, del.Method) : mapped;
            }
            if (t.IsValueType || value is string)
                return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list)
                    copy.Add(CopyValue(item, map));
                return copy;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = Activator.CreateInstance(t, true);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T { name = typeof(T).Name };
        }
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string property, float value)
        {
            floats[property] = value;
        }

        public float GetFloat(string property)
        {
            floats.TryGetValue(property, out float value);
            return value;
        }
    }
}
