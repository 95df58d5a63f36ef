// Unity's player loop, as the stand-in runs it for the host: the scene's objects, Unity's messages in
// Unity's order each frame, coroutines, Invoke calls and deferred Destroy. An exception thrown by the
// game's code is logged with Debug.LogException and the loop goes on, as in Unity.
// This class is the stand-in's own (the host drives it); Unity itself has no such public type.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame moves the clock by exactly this much. In Unity, each frame's time follows
        /// the real time the frame took.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        class InvokeCall
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float repeatRate;
        }

        // Unity's main-thread synchronization context: what other threads post runs in the next Update phase.
        sealed class PlayerLoopContext : SynchronizationContext
        {
            internal readonly ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>> posted = new ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>>();

            /// <summary>
            /// Send is not overridden, so the base SynchronizationContext runs the callback at once
            /// on the calling thread. Unity's context, called from another thread, queues the
            /// callback for the main thread and waits for it.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) { posted.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state)); }
        }

        static readonly PlayerLoopContext context = new PlayerLoopContext();

        static void UseContext()
        {
            if (SynchronizationContext.Current != context) SynchronizationContext.SetSynchronizationContext(context);
        }

        static void RunPosted()
        {
            KeyValuePair<SendOrPostCallback, object> item;
            while (context.posted.TryDequeue(out item))
            {
                try { item.Key(item.Value); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static void Register(GameObject go) { if (!objects.Contains(go)) objects.Add(go); }
        internal static void Unregister(GameObject go) { objects.Remove(go); }
        internal static GameObject[] AllObjects() { return objects.ToArray(); }

        // Runs one frame: Start for what is new, FixedUpdate, Update, Invoke calls and coroutines,
        // LateUpdate, then what was destroyed during the frame goes away.
        public static void Step()
        {
            UseContext();
            // What is made during the frame starts next frame, so one list serves the whole frame.
            List<MonoBehaviour> behaviours = Behaviours();
            foreach (MonoBehaviour b in behaviours)
                if (!b.started && b.isActiveAndEnabled && !b.destroyed)
                {
                    b.started = true;
                    SendMessage(b, "Start");
                }
            // This runs exactly one FixedUpdate per frame. Unity runs as many fixed steps as its
            // fixed timestep fits into the elapsed time: zero, one or several.
            Broadcast(behaviours, "FixedUpdate");
            ResumeCoroutines(Wait.FixedUpdate);
            Broadcast(behaviours, "Update");
            RunPosted();
            RunInvokes();
            ResumeCoroutines(Wait.Frame);
            Broadcast(behaviours, "LateUpdate");
            RunDestroys();
            Time.Advance(FrameTime);
        }

        // Loads a scene as Unity does: every root object is active before the first Awake runs.
        public static void LoadScene(params GameObject[] roots)
        {
            UseContext();
            foreach (GameObject root in roots) root.activeSelfField = true;
            foreach (GameObject root in roots) root.Awaken();
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Step();
        }

        // What Unity does when the application stops.
        public static void Quit()
        {
            foreach (MonoBehaviour b in Behaviours()) if (b.isActiveAndEnabled) SendMessage(b, "OnApplicationPause", true);
            // Unity then disables and destroys every object (OnDisable, then OnDestroy). Quitting
            // here stops after OnApplicationQuit and leaves the scene in place.
            foreach (MonoBehaviour b in Behaviours()) if (b.gameObject.activeInHierarchy) SendMessage(b, "OnApplicationQuit");
        }

        // Empties the scene (with the prefabs a test shipped) and sets the clock, input, random state and gravity back, as a new start of the program.
        public static void Reset()
        {
            foreach (GameObject go in AllObjects()) if (go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            while (context.posted.TryDequeue(out _)) { }
            Time.Reset();
            Input.SetTouches();
            // Each reset seeds the generator the same way, so random draws repeat from run to run.
            // Unity seeds itself differently at each start.
            Random.InitState(0);
            Physics.Reset();
            Resources.Reset();
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in AllObjects())
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour b) list.Add(b);
            return list;
        }

        static void Broadcast(List<MonoBehaviour> behaviours, string message)
        {
            foreach (MonoBehaviour b in behaviours)
                if (b.started && !b.destroyed && b.isActiveAndEnabled) SendMessage(b, message);
        }

        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + ":" + name + ":" + argCount;
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == argCount) { found = m; break; }
            methods[key] = found;
            return found;
        }

        // Sends a message as Unity does: the method is found by name whatever its access; a coroutine
        // message (IEnumerator Start...) is started; an exception is logged and the loop goes on.
        internal static void SendMessage(Component target, string message, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), message, args.Length);
            if (m == null) return;
            try
            {
                object result = m.Invoke(target, args);
                // Any message that returns IEnumerator starts a coroutine here, Update included.
                // Unity accepts the coroutine form only for some messages, such as Start, and
                // rejects it for Update, FixedUpdate and LateUpdate.
                if (result is IEnumerator routine && target is MonoBehaviour b) StartCoroutine(b, routine, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // Calls a method by name for StartCoroutine and Invoke; a missing method is logged as in Unity.
        internal static object Call(MonoBehaviour target, string method, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), method, args.Length);
            if (m == null)
            {
                // Unity words this error differently, with one message for Invoke and another for
                // StartCoroutine.
                Debug.LogError("Trying to call method " + target.GetType().Name + "." + method + " which does not exist");
                return null;
            }
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine(owner, routine, methodName);
            if (routine == null) { c.done = true; return c; }
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more)
            {
                Finish(c);
                return;
            }
            object y = c.routine.Current;
            c.wait = (int)Wait.Frame;
            c.resumeFrame = Time.frameCount + 1;
            c.child = null;
            if (y is WaitForSeconds ws) c.resumeTime = Time.time + ws.seconds;
            else if (y is WaitForFixedUpdate) c.wait = (int)Wait.FixedUpdate;
            else if (y is Coroutine other) c.child = other;
            else if (y is CustomYieldInstruction custom) c.custom = custom;
            else if (y is IEnumerator nested) c.child = StartCoroutine(c.owner, nested, null);
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        enum Wait { Frame, FixedUpdate }

        static void ResumeCoroutines(Wait phase)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.wait != (int)phase || Time.frameCount < c.resumeFrame || Time.time < c.resumeTime) continue;
                if (c.child != null && !c.child.done) continue;
                if (c.custom != null && c.custom.keepWaiting) continue;
                c.resumeTime = 0f;
                c.custom = null;
                Advance(c);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == (object)owner && (methodName == null || c.methodName == methodName)) Finish(c);
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == (object)owner && c.routine == routine) Finish(c);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeatRate)
        {
            invokes.Add(new InvokeCall { owner = owner, method = method, time = Time.time + time, repeatRate = repeatRate });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeCall call in invokes.ToArray())
            {
                if (!invokes.Contains(call) || Time.time < call.time) continue;
                if (call.owner.destroyed) { invokes.Remove(call); continue; }
                if (!call.owner.gameObject.activeInHierarchy) continue;
                if (call.repeatRate > 0f) call.time += call.repeatRate; else invokes.Remove(call);
                Call(call.owner, call.method);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            foreach (var pending in destroys.ToArray())
            {
                if (Time.time < pending.Value) continue;
                destroys.Remove(pending);
                DestroyNow(pending.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is Transform t) { DestroyNow(t.gameObject); return; }
            obj.OnEngineDestroy();
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        internal bool done;
        internal int wait;
        internal int resumeFrame;
        internal float resumeTime;
        internal Coroutine child;
        internal CustomYieldInstruction custom;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
}
