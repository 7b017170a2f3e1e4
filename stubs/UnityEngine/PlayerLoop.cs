// Stand-in for Unity's player loop: Awake/OnEnable/Start/FixedUpdate/Update/LateUpdate/OnDisable/
// OnDestroy in [DefaultExecutionOrder] order, coroutines, Invoke, Destroy at the end of the frame.
// A frame is 1/60 s of game time times Time.timeScale. Written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public const float FrameSeconds = 1f / 60f;
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float time)> s_destroyQueue = new List<(Object, float)>();
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        static int s_suppress;
        static bool s_orderDirty;
        /// <summary>Exceptions thrown by the game's messages and coroutines (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        class InvokeEntry { public MonoBehaviour mb; public string method; public float time; public float repeat; }

        /// <summary>Forgets every object, coroutine and timer, and resets time and input: a fresh engine.</summary>
        public static void Reset()
        {
            SceneObjects.Clear();
            s_behaviours.Clear(); s_unstarted.Clear(); s_snapshot = null; s_coroutines.Clear(); s_destroyQueue.Clear(); s_invokes.Clear();
            Exceptions.Clear();
            Time.Reset(); Input.Reset();
            EventSystems.EventSystem.current = null;
            Application.s_quit = false;
        }

        internal static T WithoutMessages<T>(Func<T> f) { s_suppress++; try { return f(); } finally { s_suppress--; } }

        internal static MethodInfo Find(Type t, string name)
        {
            if (s_methods.TryGetValue((t, name), out var m)) return m;
            for (var ty = t; ty != null && ty != typeof(MonoBehaviour); ty = ty.BaseType)
            {
                m = ty.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                      .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod)
                      .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            return s_methods[(t, name)] = m;
        }

        internal static void Call(MonoBehaviour mb, string name) => Invoke(mb, name, null);

        static readonly Dictionary<MethodInfo, Func<MonoBehaviour, object, object>> s_callers = new Dictionary<MethodInfo, Func<MonoBehaviour, object, object>>();

        // A compiled call of a message method: (behaviour, argument) -> its return value.
        static Func<MonoBehaviour, object, object> Caller(MethodInfo m)
        {
            if (s_callers.TryGetValue(m, out var f)) return f;
            var self = System.Linq.Expressions.Expression.Parameter(typeof(MonoBehaviour));
            var arg = System.Linq.Expressions.Expression.Parameter(typeof(object));
            var ps = m.GetParameters();
            var call = System.Linq.Expressions.Expression.Call(System.Linq.Expressions.Expression.Convert(self, m.DeclaringType), m,
                ps.Select(p => System.Linq.Expressions.Expression.Convert(arg, p.ParameterType)));
            System.Linq.Expressions.Expression body = m.ReturnType == typeof(void)
                ? System.Linq.Expressions.Expression.Block(call, System.Linq.Expressions.Expression.Constant(null))
                : (System.Linq.Expressions.Expression)System.Linq.Expressions.Expression.Convert(call, typeof(object));
            return s_callers[m] = System.Linq.Expressions.Expression.Lambda<Func<MonoBehaviour, object, object>>(body, self, arg).Compile();
        }

        internal static void Invoke(MonoBehaviour mb, string name, object arg)
        {
            var m = Find(mb.GetType(), name);
            if (m == null) return;
            object r;
            try { r = Caller(m)(mb, arg); }
            catch (Exception ex) { Report(ex); return; }
            if (r is IEnumerator e) StartCoroutine(mb, e);
        }

        public static void Report(Exception ex)
        {
            Exceptions.Add(ex);
            Debug.LogException(ex);
        }

        static void Register(MonoBehaviour mb)
        {
            s_behaviours.Add(mb); s_unstarted.Add(mb); s_unstartedDirty = s_orderDirty = true; s_snapshot = null;
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.m_destroyed) return;
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Register(mb);
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.m_enabledCalled && mb.gameObject.activeInHierarchy)
            {
                mb.m_enabledCalled = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void Added(Component c)
        {
            if (s_suppress > 0) return;
            if (c is MonoBehaviour mb) Wake(mb);
        }

        internal static void Activated(GameObject go)
        {
            if (s_suppress > 0 || !go.activeInHierarchy) return;
            foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>(false)) Wake(mb);
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (mb.gameObject.activeInHierarchy) continue;
                mb.StopAllCoroutines();
                if (mb.m_enabledCalled) { mb.m_enabledCalled = false; Call(mb, "OnDisable"); }
            }
        }

        internal static void Enabled(MonoBehaviour mb)
        {
            mb.m_enabledCalled = false;
            Wake(mb);
        }

        // ---- destroy ----
        internal static void DestroyAtEndOfFrame(Object o) { s_destroyQueue.Add((o, -1)); }
        internal static void DestroyLater(Object o, float t) { s_destroyQueue.Add((o, Time.time + t)); }
        /// <summary>
        /// Destroying a Transform here destroys its whole GameObject. Unity refuses to destroy a
        /// Transform and logs an error.
        /// </summary>
        internal static void DestroyNow(Object o)
        {
            if (o.m_destroyed) return;
            GameObject.s_hierarchyVersion++;
            if (o is GameObject go)
            {
                foreach (var child in go.transform.m_children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in go.m_components.ToArray()) DestroyComponent(c, go.activeInHierarchy);
                go.m_destroyed = true;
                if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
                SceneObjects.s_roots.Remove(go);
            }
            else if (o is Transform t) DestroyNow(t.gameObject);
            else if (o is Component c) { DestroyComponent(c, c.gameObject.activeInHierarchy); c.gameObject.m_components.Remove(c); }
            else o.m_destroyed = true;
        }
        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                CancelInvoke(mb, null);
                if (active && mb.m_enabledCalled) { mb.m_enabledCalled = false; Call(mb, "OnDisable"); }
                if (mb.m_awoken) Call(mb, "OnDestroy");
                if (s_behaviours.Remove(mb)) s_snapshot = null;
            }
            c.m_destroyed = true;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(mb, routine);
            mb.m_coroutines.Add(c);
            s_coroutines.Add(c);
            c.Advance();
            return c;
        }

        internal static void Forget(Coroutine c) { s_coroutines.Remove(c); }

        static void ResumeCoroutines(Coroutine.Phase phase)
        {
            foreach (var c in s_coroutines.ToArray())
                if (!c.m_done && c.ReadyIn(phase)) c.Advance();
        }

        // ---- Invoke ----
        internal static void InvokeLater(MonoBehaviour mb, string method, float time, float repeat)
            => s_invokes.Add(new InvokeEntry { mb = mb, method = method, time = Time.time + time, repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour mb, string method) => s_invokes.RemoveAll(e => e.mb == (object)mb && (method == null || e.method == method));
        internal static bool IsInvoking(MonoBehaviour mb, string method) => s_invokes.Any(e => e.mb == (object)mb && e.method == method);

        // ---- frame ----
        static IEnumerable<MonoBehaviour> Ordered()
        {
            if (s_orderDirty)
            {
                var sorted = s_behaviours.Select((b, i) => (b, i))
                    .OrderBy(x => OrderOf(x.b.GetType())).ThenBy(x => x.i)
                    .Select(x => x.b).ToList();
                s_behaviours.Clear(); s_behaviours.AddRange(sorted);
                s_orderDirty = false;
                s_snapshot = null;
            }
            return s_snapshot ??= s_behaviours.ToArray();
        }
        static MonoBehaviour[] s_snapshot;

        static readonly Dictionary<Type, int> s_order = new Dictionary<Type, int>();
        static int OrderOf(Type t)
        {
            if (!s_order.TryGetValue(t, out var o)) s_order[t] = o = t.GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0;
            return o;
        }

        static bool Runs(MonoBehaviour mb) => !mb.m_destroyed && mb.enabled && mb.gameObject != null && mb.gameObject.activeInHierarchy;

        static readonly List<MonoBehaviour> s_unstarted = new List<MonoBehaviour>();
        static bool s_unstartedDirty;

        static void RunStarts()
        {
            if (s_unstarted.Count == 0) return;
            if (s_unstartedDirty)
            {
                var sorted = s_unstarted.Where(m => !m.m_destroyed && !m.m_started).Select((b, i) => (b, i)).OrderBy(x => OrderOf(x.b.GetType())).ThenBy(x => x.i).Select(x => x.b).ToList();
                s_unstarted.Clear(); s_unstarted.AddRange(sorted);
                s_unstartedDirty = false;
            }
            bool started = false;
            foreach (var mb in s_unstarted.ToArray())
                if (!mb.m_started && Runs(mb)) { mb.m_started = started = true; Call(mb, "Start"); }
            if (started) s_unstarted.RemoveAll(mb => mb.m_started);
        }

        static void Each(string message)
        {
            foreach (var mb in Ordered())
                if (mb.m_started && Find(mb.GetType(), message) != null && Runs(mb)) Call(mb, message);
        }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Step()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            RunStarts();
            if (Time.deltaTime > 0)
            {
                Time.inFixedTimeStep = true;
                // FixedUpdate runs exactly once per frame, and Simulate steps by Time.deltaTime.
                // Unity runs FixedUpdate zero or more times per frame, in steps of
                // Time.fixedDeltaTime.
                Each("FixedUpdate");
                Time.inFixedTimeStep = false;
                Physics2D.Simulate(Time.deltaTime);
                ResumeCoroutines(Coroutine.Phase.Fixed);
            }
            RunStarts();
            Each("Update");
            ResumeCoroutines(Coroutine.Phase.Update);
            foreach (var e in s_invokes.ToArray())
            {
                if (e.time > Time.time) continue;
                if (e.mb == null) { s_invokes.Remove(e); continue; }
                if (e.repeat > 0) e.time += e.repeat; else s_invokes.Remove(e);
                Call(e.mb, e.method);
            }
            Animator.TickAll();
            SimpleAnimation.TickAll();
            Each("LateUpdate");
            ResumeCoroutines(Coroutine.Phase.EndOfFrame);
            foreach (var d in s_destroyQueue.ToArray())
                if (d.time < 0 || d.time <= Time.time) { s_destroyQueue.Remove(d); DestroyNow(d.obj); }
            Input.EndFrame();
        }

        /// <summary>Runs n frames.</summary>
        public static void Run(int frames) { for (int i = 0; i < frames && !Application.s_quit; i++) Step(); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase { Fixed, Update, EndOfFrame }
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_root;
        internal readonly string m_methodName;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        object m_wait;
        int m_yieldFrame;
        float m_resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator root)
        {
            m_owner = owner; m_root = root;
            m_methodName = root.GetType().Name.StartsWith("<") ? root.GetType().Name.Substring(1, root.GetType().Name.IndexOf('>') - 1) : null;
            m_stack.Push(root);
        }

        internal void Stop()
        {
            m_done = true;
            m_owner.m_coroutines.Remove(this);
            PlayerLoop.Forget(this);
        }

        internal bool ReadyIn(Phase phase)
        {
            if (m_yieldFrame == Time.frameCount && !(m_wait is WaitForEndOfFrame) && !(m_wait is WaitForFixedUpdate)) return false;
            switch (m_wait)
            {
                case null: return phase == Phase.Update;
                case WaitForSeconds w: return phase == Phase.Update && Time.time >= m_resumeAt - 1e-6f;
                case WaitForSecondsRealtime r: return phase == Phase.Update && Time.realtimeSinceStartup >= m_resumeAt - 1e-6f;
                case WaitForFixedUpdate _: return phase == Phase.Fixed && m_yieldFrame < Time.frameCount;
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
                case Coroutine c: return phase == Phase.Update && c.m_done;
                case CustomYieldInstruction y: return phase == Phase.Update && !y.keepWaiting;
                default: return phase == Phase.Update;
            }
        }

        internal void Advance()
        {
            while (!m_done)
            {
                if (m_owner.m_destroyed || !m_owner.gameObject.activeInHierarchy) { Stop(); return; }
                var top = m_stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { PlayerLoop.Report(ex); Stop(); return; }
                if (!moved)
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested && !(cur is CustomYieldInstruction)) { m_stack.Push(nested); continue; }
                if (cur is Coroutine co && co.m_done) continue;
                m_wait = cur;
                m_yieldFrame = Time.frameCount;
                if (cur is WaitForSeconds w) m_resumeAt = Time.time + w.m_seconds;
                if (cur is WaitForSecondsRealtime r) m_resumeAt = Time.realtimeSinceStartup + r.waitTime;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        /// <summary>
        /// Always false here, because Coroutine.ReadyIn times the wait from waitTime. Unity's
        /// keepWaiting stays true until that much real time has passed, so code that reads
        /// keepWaiting directly sees a difference.
        /// </summary>
        public override bool keepWaiting => false;
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_p;
        public WaitUntil(Func<bool> p) { m_p = p; }
        public override bool keepWaiting => !m_p();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_p;
        public WaitWhile(Func<bool> p) { m_p = p; }
        public override bool keepWaiting => m_p();
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Advances by a fixed 1/60 s per frame, not by wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time;
        /// <summary>
        /// Unity's default fixed step is 0.02 s, but here it is one frame. Changing it does not
        /// change how often FixedUpdate or the physics step run, though AddForce in Force mode
        /// reads it.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = PlayerLoop.FrameSeconds;
        /// <summary>
        /// This and smoothDeltaTime just mirror the frame values. Unity gives the time of the last
        /// fixed step and a smoothed delta.
        /// </summary>
        public static float fixedTime => time;
        public static float smoothDeltaTime => deltaTime;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static bool inFixedTimeStep { get; internal set; }
        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0; timeScale = 1; frameCount = 0; }
        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDeltaTime = PlayerLoop.FrameSeconds;
            unscaledTime += unscaledDeltaTime;
            deltaTime = PlayerLoop.FrameSeconds * timeScale;
            time += deltaTime;
        }
    }
}
