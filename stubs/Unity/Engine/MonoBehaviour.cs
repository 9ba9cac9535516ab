// Stand-in for the Unity engine (UnityEngine): MonoBehaviour with Invoke by name and coroutines,
// and the instructions a coroutine can yield.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time)
        {
            InvokeRepeating(methodName, time, -1);
        }

        // Runs in scaled time; a negative rate runs once.
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            MethodInfo method = Engine.FindMethod(GetType(), methodName);
            if (method == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = method, due = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke()
        {
            Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this));
        }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method.Name == methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = Engine.FindMethod(GetType(), methodName);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutine((IEnumerator)method.Invoke(this, null), methodName);
        }

        // Runs the routine at once up to its first yield, as Unity does.
        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine { owner = this, routine = routine, methodName = methodName };
            Engine.coroutines.Add(coroutine);
            Engine.Resume(coroutine);
            return coroutine;
        }

        /// <summary>
        /// Only the string form exists here; Unity can also stop a coroutine by its Coroutine or
        /// IEnumerator.
        /// </summary>
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Engine.coroutines.ToArray())
            {
                if (ReferenceEquals(c.owner, this) && c.methodName == methodName)
                {
                    Engine.Stop(c);
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines.ToArray())
            {
                if (ReferenceEquals(c.owner, this))
                {
                    Engine.Stop(c);
                }
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal Coroutine waitingFor;
        internal int resumeFrame;
        internal float resumeTime;
        internal IWaitable waitable;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // Something a coroutine waits on until it is done (WWW, asynchronous loads).
    internal interface IWaitable
    {
        bool Done { get; }
    }

    /// <summary>
    /// Unlike Unity's AsyncOperation, this one has only isDone, with no progress, priority or
    /// allowSceneActivation.
    /// </summary>
    public class AsyncOperation : YieldInstruction, IWaitable
    {
        public bool isDone { get; internal set; }

        bool IWaitable.Done
        {
            get { return isDone; }
        }
    }
}
