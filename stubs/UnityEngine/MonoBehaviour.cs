// Stand-in for Unity's MonoBehaviour: life-cycle calls by reflection, coroutines, Invoke and SendMessage on the simulated clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        bool enableCalled;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        internal override void BecameLive()
        {
            if (destroyed)
            {
                return;
            }
            if (!awoken)
            {
                awoken = true;
                Messages.Call(this, "Awake");
            }
            if (enabled && !enableCalled && !destroyed && gameObject.IsLive)
            {
                enableCalled = true;
                Messages.Call(this, "OnEnable");
            }
        }

        internal override void BecameDead()
        {
            Coroutine.StopAll(this, null);
            Disable();
        }

        void Disable()
        {
            if (enableCalled)
            {
                enableCalled = false;
                Messages.Call(this, "OnDisable");
            }
        }

        internal override void EnabledChanged()
        {
            if (gameObject != null && gameObject.IsLive)
            {
                if (enabled)
                {
                    BecameLive();
                }
                else
                {
                    Disable();
                }
            }
        }

        internal override void Destroyed()
        {
            if (destroyed)
            {
                return;
            }
            Coroutine.StopAll(this, null);
            Invoker.Cancel(this, null);
            if (awoken)
            {
                Messages.Call(this, "OnDestroy");
            }
            base.Destroyed();
        }

        internal bool Ready => !destroyed && enabled && awoken && gameObject != null && gameObject.IsLive;

        internal void RunStart()
        {
            started = true;
            if (Messages.Call(this, "Start") is IEnumerator routine)
            {
                StartCoroutine(routine);
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutine.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, value == null ? 0 : 1);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Coroutine.Start(this, (IEnumerator)m.Invoke(this, value == null ? null : new[] { value }), methodName);
        }

        // Unity stops by name only the coroutines that were started by name.
        public void StopCoroutine(string methodName)
        {
            Coroutine.StopAll(this, methodName);
        }

        public void Invoke(string methodName, float time)
        {
            Invoker.Add(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Invoker.Add(this, methodName, time, repeatRate);
        }

        public void CancelInvoke(string methodName)
        {
            Invoker.Cancel(this, methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return Invoker.list.Any(i => i.owner == this && i.name == methodName);
        }
    }

    public class YieldInstruction
    {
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

    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();
        internal static bool endOfFrame;
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        readonly string methodName;
        internal bool done;
        object wait;
        float resumeAt;
        int frame;
        bool yieldedAtEnd;

        Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (owner.gameObject == null || !owner.gameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine, methodName);
            running.Add(c);
            c.Step();
            return c;
        }

        void Step()
        {
            bool more = false;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Messages.Report(e);
            }
            if (!more || done)
            {
                Stop();
                foreach (Coroutine parent in running.Where(c => c.wait == this).ToArray())
                {
                    parent.Step();
                }
                return;
            }
            wait = routine.Current;
            frame = Time.frameCount;
            yieldedAtEnd = endOfFrame;
            if (wait is WaitForSeconds w)
            {
                resumeAt = Time.time + w.seconds;
            }
            else if (wait is IEnumerator nested)
            {
                wait = owner.StartCoroutine(nested);
            }
        }

        bool Ready(bool endPhase)
        {
            if (wait is WaitForEndOfFrame)
            {
                return endPhase && (frame < Time.frameCount || !yieldedAtEnd);
            }
            if (endPhase || frame >= Time.frameCount)
            {
                return false;
            }
            switch (wait)
            {
                case WaitForSeconds _: return Time.time >= resumeAt - 1e-4f;
                case Coroutine c: return c.done;
                case WWW www: return www.isDone;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        internal void Stop()
        {
            done = true;
            running.Remove(this);
        }

        internal static void StopAll(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in running.Where(c => c.owner == (object)owner && (methodName == null || c.methodName == methodName)).ToArray())
            {
                c.Stop();
            }
        }

        internal static void RunAll(bool endPhase)
        {
            endOfFrame = endPhase;
            foreach (Coroutine c in running.ToArray())
            {
                if (!c.done && c.Ready(endPhase))
                {
                    c.Step();
                }
            }
            endOfFrame = false;
        }
    }

    class Invoker
    {
        internal static readonly List<Invoker> list = new List<Invoker>();
        internal MonoBehaviour owner;
        internal string name;
        float due;
        float rate;

        internal static void Add(MonoBehaviour owner, string name, float time, float rate)
        {
            list.Add(new Invoker { owner = owner, name = name, due = Time.time + time, rate = rate });
        }

        internal static void Cancel(MonoBehaviour owner, string name)
        {
            list.RemoveAll(i => i.owner == (object)owner && (name == null || i.name == name));
        }

        internal static void RunDue()
        {
            foreach (Invoker i in list.ToArray())
            {
                while (list.Contains(i) && i.due <= Time.time + 1e-4f)
                {
                    // A repeat rate of zero or less makes a single call in this stub. Unity's
                    // InvokeRepeating rejects such a rate with an exception.
                    if (i.rate > 0f)
                    {
                        i.due += i.rate;
                    }
                    else
                    {
                        list.Remove(i);
                    }
                    if (Messages.Find(i.owner.GetType(), i.name, 0) == null)
                    {
                        Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
                    }
                    else
                    {
                        Messages.Call(i.owner, i.name);
                    }
                }
            }
        }
    }

    // Calls methods by name as Unity does: any visibility, the most derived declaration only.
    static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int parameters = 0)
        {
            if (!cache.TryGetValue((type, name, parameters), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethods(Flags).FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length == parameters);
                }
                cache[(type, name, parameters)] = m;
            }
            return m;
        }

        internal static object Call(object target, string name)
        {
            MethodInfo m = Find(target.GetType(), name);
            return m == null ? null : Invoke(m, target, null);
        }

        static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            StandIn.Simulation.Errors.Add(e);
            Console.WriteLine("[Exception] " + e);
        }

        // Prefers a one-argument receiver that takes the value, then one without arguments.
        internal static bool Send(GameObject go, string name, object value)
        {
            if (!go.IsLive)
            {
                return false;
            }
            bool received = false;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                MethodInfo one = Find(mb.GetType(), name, 1), none = Find(mb.GetType(), name, 0);
                Type p = one?.GetParameters()[0].ParameterType;
                bool fits = one != null && (value == null ? !p.IsValueType : p.IsInstanceOfType(value));
                if (fits && (value != null || none == null))
                {
                    Invoke(one, mb, new[] { value });
                }
                else if (none != null)
                {
                    Invoke(none, mb, null);
                }
                else
                {
                    continue;
                }
                received = true;
            }
            return received;
        }
    }
}
