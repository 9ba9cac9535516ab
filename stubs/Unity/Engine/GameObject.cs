// Stand-in for the Unity engine (UnityEngine): GameObject, Component and Behaviour, with active
// state, components and the messages they receive.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool isAsset;
        internal bool keepOnLoad;
        bool active = true;

        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            isAsset = Engine.assetDepth > 0;
            // Every GameObject gets a RectTransform here, whereas Unity gives a plain Transform to
            // any object not made for UI.
            transform = new RectTransform();
            Attach(transform);
            if (!isAsset)
            {
                Engine.objects.Add(this);
            }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy)
            {
                Engine.ActivationChanged(this, !was);
            }
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Cloner.FillSerializedDefaults(c);
            if (c is Behaviour b && !isAsset)
            {
                Engine.behaviours.Add(b);
                if (Engine.deferDepth == 0 && activeInHierarchy)
                {
                    Engine.Awaken(b);
                }
            }
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T GetComponentInChildren<T>()
        {
            List<T> found = GetComponentsInChildren<T>();
            return found.Count > 0 ? found[0] : default(T);
        }

        // Depth first, this object first; inactive objects are left out, as in Unity.
        public List<T> GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> result = new List<T>();
            Collect(result, includeInactive);
            return result;
        }

        void Collect<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    result.Add(t);
                }
            }
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.Collect(result, includeInactive);
            }
        }

        // Calls the named method on every MonoBehaviour of this active object and its active children.
        public void BroadcastMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (MonoBehaviour b in GetComponentsInChildren<MonoBehaviour>())
            {
                MethodInfo method = Engine.FindMethod(b.GetType(), methodName);
                if (method != null)
                {
                    received = true;
                    Engine.Call(b, method);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// A tag that is not defined simply finds nothing and gives null in this stub, unlike
        /// Unity, which throws for a tag missing from the project's tag list.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.objects)
            {
                if (!go.destroyed && go.tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        /// <summary>
        /// Always leaves out inactive children; this stub lacks the Unity overload that takes
        /// includeInactive.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>().ToArray();
        }
    }

    public class Behaviour : Component
    {
        internal bool awoken;
        internal bool started;
        bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                if (awoken && gameObject.activeInHierarchy && !destroyed)
                {
                    Engine.SendMessage(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledFlag && gameObject.activeInHierarchy; }
        }
    }
}
