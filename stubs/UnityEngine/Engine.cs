// Stand-in for Unity's player loop (UnityEngine): the host calls Engine.Begin once the scene is
// built, then Engine.Frame for each frame. Runs Awake/OnEnable/Start/Update, fixed steps with
// physics, coroutines, Invoke, LateUpdate and OnGUI. Time advances by the host's step only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator body;
            public object wait;
            public float resumeTime;
            public int yieldFrame;
            public Coroutine handle = new Coroutine();
        }

        class Invocation
        {
            public MonoBehaviour owner;
            public string name;
            public float time;
        }

        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static int orderCounter;
        static bool running;

        /// <summary>Exceptions thrown by scripts; each is also written to standard error.</summary>
        public static readonly List<string> Errors = new List<string>();

        /// <summary>Set by Application.Quit; the host ends its loop.</summary>
        public static bool QuitRequested { get; internal set; }

        public static bool Running { get { return running; } }

        internal static int NextOrder() { return ++orderCounter; }

        /// <summary>Destroys every object and clears all engine state (time, input, GUI, prefs cache).</summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (go.transform.parent == null && !go.destroyed) go.DestroyObject();
            }
            GameObject.all.Clear();
            behaviours.Clear();
            routines.Clear();
            invocations.Clear();
            Errors.Clear();
            running = false;
            QuitRequested = false;
            Time.Reset();
            Input.keys.Clear();
            GUI.labels.Clear();
            PlayerPrefs.Unload();
            Physics.Reset();
            Random.seed = 0;
        }

        /// <summary>Starts the loop: Awake and OnEnable for the objects built so far, in creation order.</summary>
        public static void Begin()
        {
            running = true;
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.destroyed && !mb.awoken && mb.gameObject.activeInHierarchy) Wake(mb);
            }
        }

        /// <summary>Runs one frame of dt seconds.</summary>
        public static void Frame(float dt)
        {
            if (!running) Begin();
            Time.frameCount++;
            float frameTime = Time.time + dt;

            // Catches up with as many fixed steps as the elapsed time holds, with no upper limit.
            // Unity caps how much time one frame may cover through Time.maximumDeltaTime, so a
            // very long dt gives more FixedUpdate calls here than it would in Unity.
            while (Time.fixedTime + Time.fixedDeltaTime <= frameTime + 1e-5f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.time = Time.fixedTime;
                Time.deltaTime = Time.fixedDeltaTime;
                CallStarts();
                CallAll("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                ResumeRoutines(r => r.wait is WaitForFixedUpdate);
            }

            Time.time = frameTime;
            Time.deltaTime = dt;
            CallStarts();
            CallAll("Update");
            ResumeRoutines(r => r.wait == null ? r.yieldFrame < Time.frameCount
                : r.wait is WaitForSeconds ? Time.time >= r.resumeTime - 1e-5f
                : r.wait is Coroutine ? ((Coroutine)r.wait).done
                : false);
            RunInvocations();
            CallAll("LateUpdate");
            GUI.labels.Clear();
            // OnGUI runs once per frame here. Unity calls it at least twice per frame, once for
            // the layout event and once for the repaint event, plus once for each input event.
            CallAll("OnGUI");
            ResumeRoutines(r => r.wait is WaitForEndOfFrame && r.yieldFrame <= Time.frameCount);
            Input.keys.Clear();
        }

        static bool Live(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.awoken && mb.gameObject.activeInHierarchy;
        }

        static void CallStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started && Live(mb))
                {
                    mb.started = true;
                    Messages.Call(mb, "Start", null);
                }
            }
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && Live(mb)) Messages.Call(mb, message, null);
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            mb.awoken = true;
            Messages.Call(mb, "Awake", null);
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Messages.Call(mb, "OnEnable", null);
        }

        internal static void Added(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            behaviours.Add(mb);
            if (running && mb.gameObject.activeInHierarchy) Wake(mb);
        }

        internal static void Removing(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            if (running && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy) Messages.Call(mb, "OnDisable", null);
            if (running && mb.awoken) Messages.Call(mb, "OnDestroy", null);
            StopCoroutines(mb, null);
            invocations.RemoveAll(i => i.owner == mb);
            behaviours.Remove(mb);
        }

        /// <summary>The object's activeInHierarchy has become active; its subtree follows.</summary>
        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (!running) return;
            if (active)
            {
                if (!go.activeInHierarchy) return;
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.destroyed || !go.activeInHierarchy) continue;
                    if (!mb.awoken) Wake(mb);
                    else if (mb.enabled) Messages.Call(mb, "OnEnable", null);
                }
                foreach (Transform child in go.transform.Children())
                {
                    if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, true);
                }
            }
            else
            {
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.destroyed || !mb.awoken) continue;
                    StopCoroutines(mb, null);
                    if (mb.enabled) Messages.Call(mb, "OnDisable", null);
                }
                foreach (Transform child in go.transform.Children())
                {
                    if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, false);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || !running || !mb.awoken || !mb.gameObject.activeInHierarchy) return;
            Messages.Call(mb, value ? "OnEnable" : "OnDisable", null);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, string name, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, name = name, body = body };
            Advance(r);
            if (!r.handle.done) routines.Add(r);
            return r.handle;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Routine r in routines.ToArray())
            {
                if (r.owner == owner && (name == null || r.name == name))
                {
                    r.handle.done = true;
                    routines.Remove(r);
                }
            }
        }

        static void Advance(Routine r)
        {
            bool more;
            try
            {
                more = r.body.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more)
            {
                r.handle.done = true;
                return;
            }
            r.wait = r.body.Current;
            r.yieldFrame = Time.frameCount;
            WaitForSeconds seconds = r.wait as WaitForSeconds;
            if (seconds != null) r.resumeTime = Time.time + seconds.seconds;
            // Any other yielded object becomes a plain one-frame wait, including a nested
            // IEnumerator or CustomYieldInstruction. Unity instead runs a yielded IEnumerator as a
            // nested routine and resumes only when it has finished.
            if (!(r.wait is YieldInstruction)) r.wait = null;
        }

        static void ResumeRoutines(Predicate<Routine> due)
        {
            foreach (Routine r in routines.ToArray())
            {
                if (r.handle.done || !routines.Contains(r) || !due(r)) continue;
                Advance(r);
                if (r.handle.done) routines.Remove(r);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, float delay)
        {
            invocations.Add(new Invocation { owner = owner, name = name, time = Time.time + delay });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            invocations.RemoveAll(i => i.owner == owner && (name == null || i.name == name));
        }

        static void RunInvocations()
        {
            List<Invocation> due = invocations.FindAll(i => i.time <= Time.time + 1e-5f);
            due.Sort((a, b) => a.time.CompareTo(b.time));
            foreach (Invocation i in due)
            {
                if (!invocations.Remove(i)) continue;
                if (!i.owner.destroyed) Messages.Call(i.owner, i.name, null);
            }
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Errors.Add(e.ToString());
            Console.Error.WriteLine(e);
        }

        /// <summary>Holds a key down for the next frame.</summary>
        public static void HoldKey(KeyCode key) { Input.keys.Add(key); }
    }

    /// <summary>Finds script methods by name through reflection (class and its bases, any access).</summary>
    static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, MethodInfo[]> cache = new Dictionary<string, MethodInfo[]>();

        static MethodInfo[] Candidates(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo[] found;
            if (cache.TryGetValue(key, out found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) list.Add(m);
                }
            }
            found = list.ToArray();
            cache[key] = found;
            return found;
        }

        static MethodInfo Pick(MonoBehaviour mb, string name, object value, out object[] args)
        {
            args = null;
            MethodInfo none = null;
            foreach (MethodInfo m in Candidates(mb.GetType(), name))
            {
                ParameterInfo[] p = m.GetParameters();
                if (p.Length == 0)
                {
                    if (none == null) none = m;
                }
                else if (value != null ? p[0].ParameterType.IsInstanceOfType(value) : !p[0].ParameterType.IsValueType)
                {
                    args = new object[] { value };
                    return m;
                }
            }
            return none;
        }

        /// <summary>Calls the method; false when the script has none. Exceptions are reported, not thrown.</summary>
        public static bool Call(MonoBehaviour mb, string name, object value)
        {
            bool found;
            Run(mb, name, value, out found);
            return found;
        }

        /// <summary>Calls the method and returns its result (for coroutines started by name).</summary>
        public static object Invoke(MonoBehaviour mb, string name, object value)
        {
            bool found;
            return Run(mb, name, value, out found);
        }

        static object Run(MonoBehaviour mb, string name, object value, out bool found)
        {
            object[] args;
            MethodInfo m = Pick(mb, name, value, out args);
            found = m != null;
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, args);
            }
            catch (Exception e)
            {
                Engine.Report(e);
                return null;
            }
        }
    }
}
