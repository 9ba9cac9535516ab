// Stand-in for the Unity engine (UnityEngine): the base object with Unity's null rules,
// Instantiate, Destroy and DontDestroyOnLoad.
using System;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = string.Empty;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        static bool IsNull(Object o)
        {
            return o is null || o.destroyed;
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        /// <summary>
        /// Reference equality only, so a destroyed object's Equals(null) is false here, while
        /// Unity's Equals treats a destroyed object as null, as == does.
        /// </summary>
        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        // Clones a GameObject tree (or the tree of a component's GameObject); references that point
        // inside the tree point at the clones.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            // Only a GameObject or a Component can be cloned here; any other Object fails this
            // cast, whereas Unity also copies assets such as a ScriptableObject.
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject clone = Cloner.Clone(source, parent);
            if (original is GameObject)
            {
                return (T)(Object)clone;
            }
            return (T)(Object)clone.GetComponent(original.GetType());
        }

        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                Engine.pendingDestroy.Add(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null)
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects: " + go.name);
                return;
            }
            go.keepOnLoad = true;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }
}
