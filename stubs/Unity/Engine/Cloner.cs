// Stand-in for the Unity engine's serialisation: Instantiate's deep copy, the defaults a scene file
// gives public fields, and the plain UI objects a scene file would hold for unset references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly HashSet<Type> fillable = new HashSet<Type>
        {
            typeof(GameObject), typeof(Transform), typeof(RectTransform), typeof(Text), typeof(Image), typeof(Button),
            typeof(Animator), typeof(ScrollRect), typeof(Canvas), typeof(Camera), typeof(AudioSource), typeof(LineRenderer)
        };

        static bool IsEngineType(Type type)
        {
            return type.Assembly == typeof(Object).Assembly;
        }

        // The public fields Unity serialises on a script: declared by the game's own classes.
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && !IsEngineType(t); t = t.BaseType)
            {
                // Only public fields are taken here, so a private field marked SerializeField is
                // neither copied by Instantiate nor given a default, unlike Unity, which
                // serialises it. A public field of a type Unity does not serialise, such as a
                // Dictionary, is still taken here, and CopyValue copies its entries into the
                // clone, where Unity would leave the clone with its own initial value.
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute)))
                    {
                        yield return field;
                    }
                }
            }
        }

        static bool IsSerializableClass(Type type)
        {
            return type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly;
        }

        // Strings, lists, arrays and [Serializable] classes are never null after deserialisation.
        internal static void FillSerializedDefaults(object target)
        {
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                if (field.GetValue(target) != null)
                {
                    continue;
                }
                Type type = field.FieldType;
                if (type == typeof(string))
                {
                    field.SetValue(target, string.Empty);
                }
                else if (type.IsArray)
                {
                    field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) || IsSerializableClass(type))
                {
                    object value = Activator.CreateInstance(type, true);
                    field.SetValue(target, value);
                    if (IsSerializableClass(type))
                    {
                        FillSerializedDefaults(value);
                    }
                }
            }
        }

        // Gives each unset reference to a plain UI object a child object of its own.
        internal static void AutoFill(List<GameObject> created)
        {
            foreach (GameObject go in created)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (IsEngineType(c.GetType()))
                    {
                        continue;
                    }
                    foreach (FieldInfo field in SerializedFields(c.GetType()))
                    {
                        Type type = field.FieldType;
                        if (!fillable.Contains(type) || field.GetValue(c) != null)
                        {
                            continue;
                        }
                        // Unity creates nothing for a reference field left unset, so the field
                        // stays null; here each such field of one of the fillable types gets a new
                        // child object named after the field, and a Button also gets an Image.
                        GameObject child = new GameObject(field.Name);
                        child.transform.SetParent(go.transform, false);
                        if (type == typeof(Button))
                        {
                            child.AddComponent<Image>();
                        }
                        object value = type == typeof(GameObject) ? child : typeof(Transform).IsAssignableFrom(type) ? child.transform : (object)child.AddComponent(type);
                        field.SetValue(c, value);
                    }
                }
            }
        }

        internal static GameObject Clone(GameObject source, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> originals = new List<Component>();
            List<GameObject> created = new List<GameObject>();
            GameObject root;
            Engine.deferDepth++;
            try
            {
                root = CloneTree(source, map, originals, created);
                root.name = source.name + "(Clone)";
                foreach (Component original in originals)
                {
                    CopyFields(original, (Component)map[original], map);
                }
                if (parent != null)
                {
                    root.transform.SetParent(parent, false);
                }
            }
            finally
            {
                Engine.deferDepth--;
            }
            if (Engine.deferDepth == 0)
            {
                Engine.AwakenAll(created);
            }
            return root;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<Component> originals, List<GameObject> created)
        {
            GameObject go = new GameObject(source.name);
            created.Add(go);
            go.tag = source.tag;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPositionValue = source.transform.localPositionValue;
            go.transform.localScaleValue = source.transform.localScaleValue;
            go.transform.localEulerValue = source.transform.localEulerValue;
            ((RectTransform)go.transform).sizeDelta = ((RectTransform)source.transform).sizeDelta;
            foreach (Component c in source.components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    map[c] = go.AddComponent(c.GetType());
                    originals.Add(c);
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, map, originals, created).transform.SetParent(go.transform, false);
            }
            go.SetActive(source.activeSelf);
            return go;
        }

        // Scripts get their serialised fields copied; engine components all of their state.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (IsEngineType(from.GetType()))
            {
                for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        field.SetValue(to, CopyValue(field.GetValue(from), map));
                    }
                }
            }
            else
            {
                foreach (FieldInfo field in SerializedFields(from.GetType()))
                {
                    field.SetValue(to, CopyValue(field.GetValue(from), map));
                }
            }
            if (from is Behaviour b)
            {
                ((Behaviour)to).enabled = b.enabled;
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            Type type = value.GetType();
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IDictionary dictionary)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in dictionary)
                {
                    copy.Add(entry.Key, CopyValue(entry.Value, map));
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            if (IsSerializableClass(type))
            {
                object copy = Activator.CreateInstance(type, true);
                foreach (FieldInfo field in SerializedFields(type))
                {
                    field.SetValue(copy, CopyValue(field.GetValue(value), map));
                }
                return copy;
            }
            return value;
        }
    }
}
