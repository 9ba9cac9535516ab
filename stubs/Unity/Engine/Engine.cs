// Stand-in for the Unity engine's player loop. Not a Unity API: the host program and the tests
// register the scenes and prefabs Unity would load from the project, and call Step once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invocation
        {
            internal MonoBehaviour owner;
            internal MethodInfo method;
            internal float due;
            internal float rate;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Coroutine> endOfFrame = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Action> nextFrame = new List<Action>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Action<GameObject>> prefabBuilders = new Dictionary<string, Action<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static string activeScene = string.Empty;
        internal static string pendingScene;
        internal static int frame;
        // While above zero, new objects are assets (prefabs) or wait for the end of a scene build
        // or an Instantiate before they get Awake and OnEnable.
        internal static int assetDepth;
        internal static int deferDepth;

        public static void RegisterScene(string sceneName, Action build)
        {
            sceneBuilders[sceneName] = build;
        }

        // A prefab Resources.Load finds by path; it is built the first time it is loaded.
        public static void RegisterPrefab(string resourcePath, Action<GameObject> build)
        {
            prefabBuilders[resourcePath] = build;
        }

        // Builds a prefab asset: an object outside the scene that only Instantiate brings to life.
        public static GameObject Prefab(string prefabName, Action<GameObject> build)
        {
            assetDepth++;
            deferDepth++;
            try
            {
                GameObject root = new GameObject(prefabName);
                build(root);
                Cloner.AutoFill(root.GetComponentsInChildren<Transform>(true).ConvertAll(t => t.gameObject));
                return root;
            }
            finally
            {
                assetDepth--;
                deferDepth--;
            }
        }

        internal static GameObject LoadPrefab(string resourcePath)
        {
            if (!prefabs.TryGetValue(resourcePath, out GameObject prefab) && prefabBuilders.TryGetValue(resourcePath, out Action<GameObject> build))
            {
                prefab = Prefab(resourcePath.Substring(resourcePath.LastIndexOf('/') + 1), build);
                prefabs[resourcePath] = prefab;
            }
            return prefab;
        }

        internal static void NextFrame(Action action)
        {
            nextFrame.Add(action);
        }

        // One frame: queued callbacks, Start, Update, Invokes, coroutines, LateUpdate, then the end
        // of the frame (end-of-frame waits, destroys and a pending scene load).
        public static void Step(float deltaTime)
        {
            frame++;
            Time.Advance(deltaTime);
            Action[] queued = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (Action action in queued)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (!b.started && b.awoken && !b.destroyed && b.isActiveAndEnabled)
                {
                    b.started = true;
                    if (SendMessage(b, "Start") is IEnumerator routine)
                    {
                        ((MonoBehaviour)b).StartCoroutine(routine);
                    }
                }
            }
            SendToStarted("Update");
            RunInvokes();
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.waitingFor == null && !endOfFrame.Contains(c) && IsReady(c))
                {
                    Resume(c);
                }
            }
            SendToStarted("LateUpdate");
            Coroutine[] atEnd = endOfFrame.ToArray();
            endOfFrame.Clear();
            foreach (Coroutine c in atEnd)
            {
                Resume(c);
            }
            while (pendingDestroy.Count > 0)
            {
                Object target = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(target);
            }
            if (pendingScene != null)
            {
                string sceneName = pendingScene;
                pendingScene = null;
                LoadScene(sceneName);
            }
            Input.EndFrame();
        }

        static void SendToStarted(string message)
        {
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.started && !b.destroyed && b.isActiveAndEnabled)
                {
                    SendMessage(b, message);
                }
            }
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.due > Time.time || !invokes.Contains(i))
                {
                    continue;
                }
                if (i.rate >= 0)
                {
                    i.due += i.rate;
                }
                else
                {
                    invokes.Remove(i);
                }
                Call(i.owner, i.method);
            }
        }

        static bool IsReady(Coroutine c)
        {
            if (c.waitable != null)
            {
                return c.waitable.Done;
            }
            if (c.resumeTime >= 0)
            {
                return Time.time >= c.resumeTime;
            }
            return frame >= c.resumeFrame;
        }

        // Runs the coroutine up to its next yield and records what it waits for.
        internal static void Resume(Coroutine c)
        {
            while (!c.done)
            {
                bool more;
                try
                {
                    more = c.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    more = false;
                }
                if (!more)
                {
                    Finish(c);
                    return;
                }
                object yielded = c.routine.Current;
                c.waitingFor = null;
                c.waitable = null;
                c.resumeTime = -1;
                if (yielded is IEnumerator nested)
                {
                    Coroutine child = new Coroutine { owner = c.owner, routine = nested };
                    coroutines.Add(child);
                    Resume(child);
                    yielded = child;
                }
                if (yielded is Coroutine other)
                {
                    if (other.done)
                    {
                        continue;
                    }
                    c.waitingFor = other;
                }
                else if (yielded is WaitForEndOfFrame)
                {
                    endOfFrame.Add(c);
                }
                else if (yielded is WaitForSeconds wait)
                {
                    c.resumeTime = Time.time + wait.seconds;
                }
                else if (yielded is IWaitable waitable)
                {
                    c.waitable = waitable;
                }
                else
                {
                    c.resumeFrame = frame + 1;
                }
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            Stop(c);
            foreach (Coroutine waiter in coroutines.ToArray())
            {
                if (waiter.waitingFor == c)
                {
                    waiter.waitingFor = null;
                    Resume(waiter);
                }
            }
        }

        internal static void Stop(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
            endOfFrame.Remove(c);
        }

        internal static MethodInfo FindMethod(Type type, string methodName)
        {
            if (methods.TryGetValue((type, methodName), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; found == null && t != null && t != typeof(Object); t = t.BaseType)
            {
                found = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            methods[(type, methodName)] = found;
            return found;
        }

        // Calls a message; an exception is logged and the frame goes on, as in Unity.
        internal static object Call(object target, MethodInfo method)
        {
            try
            {
                return method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        internal static object SendMessage(Behaviour b, string message)
        {
            MethodInfo method = FindMethod(b.GetType(), message);
            return method == null ? null : Call(b, method);
        }

        internal static void Awaken(Behaviour b)
        {
            b.awoken = true;
            SendMessage(b, "Awake");
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                SendMessage(b, "OnEnable");
            }
        }

        internal static void AwakenAll(List<GameObject> created)
        {
            foreach (GameObject go in created)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Behaviour b && !b.awoken && !b.destroyed && !go.isAsset && go.activeInHierarchy)
                    {
                        Awaken(b);
                    }
                }
            }
        }

        // The subtree of an object whose active state in the hierarchy just changed.
        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (go.isAsset)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is Behaviour b) || b.destroyed)
                {
                    continue;
                }
                if (nowActive)
                {
                    if (deferDepth > 0)
                    {
                        continue;
                    }
                    if (!b.awoken)
                    {
                        Awaken(b);
                    }
                    else if (b.enabled)
                    {
                        SendMessage(b, "OnEnable");
                    }
                }
                else
                {
                    if (b.awoken && b.enabled)
                    {
                        SendMessage(b, "OnDisable");
                    }
                    if (b is MonoBehaviour mb)
                    {
                        mb.StopAllCoroutines();
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    ActivationChanged(child.gameObject, nowActive);
                }
            }
        }

        static void DestroyNow(Object target)
        {
            if (target.destroyed)
            {
                return;
            }
            if (target is Component component)
            {
                if (component is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + component.name + "'.");
                    return;
                }
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
                return;
            }
            GameObject go = (GameObject)target;
            List<Transform> tree = go.GetComponentsInChildren<Transform>(true);
            foreach (Transform t in tree)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    foreach (Component c in t.gameObject.components.ToArray())
                    {
                        if (c is Behaviour b && b.awoken && b.enabled)
                        {
                            SendMessage(b, "OnDisable");
                        }
                    }
                }
            }
            foreach (Transform t in tree)
            {
                foreach (Component c in t.gameObject.components.ToArray())
                {
                    DestroyComponent(c);
                }
                t.gameObject.destroyed = true;
                objects.Remove(t.gameObject);
            }
            go.transform.Detach();
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.awoken && b.enabled && c.gameObject.activeInHierarchy && !c.gameObject.destroyed)
                {
                    SendMessage(b, "OnDisable");
                }
                if (b.awoken)
                {
                    SendMessage(b, "OnDestroy");
                }
                behaviours.Remove(b);
                invokes.RemoveAll(i => ReferenceEquals(i.owner, b));
                foreach (Coroutine co in coroutines.ToArray())
                {
                    if (ReferenceEquals(co.owner, b))
                    {
                        Stop(co);
                    }
                }
            }
            c.destroyed = true;
        }

        // Unloads every root object not kept by DontDestroyOnLoad and builds the named scene.
        static void LoadScene(string sceneName)
        {
            if (!sceneBuilders.TryGetValue(sceneName, out Action build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad)
                {
                    DestroyNow(go);
                }
            }
            activeScene = sceneName;
            // Unity writes no log line when a scene loads; this stub logs each load.
            Debug.Log("Loaded scene: " + sceneName);
            int mark = objects.Count;
            deferDepth++;
            try
            {
                build();
                Cloner.AutoFill(objects.GetRange(mark, objects.Count - mark));
            }
            finally
            {
                deferDepth--;
            }
            AwakenAll(objects.GetRange(mark, objects.Count - mark));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only the name is kept here, while Unity's Scene also gives the build index, path and load
    /// state.
    /// </summary>
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>
    /// Only loading by name, replacing the loaded scene, is offered here; Unity's SceneManager also
    /// loads by build index, additively and asynchronously.
    /// </summary>
    public static class SceneManager
    {
        // Takes effect at the end of the frame, as in Unity.
        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.activeScene };
        }
    }
}
