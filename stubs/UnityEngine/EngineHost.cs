// Stand-in for the engine's own loop: keeps every object, calls the MonoBehaviour life cycle,
// runs coroutines and Invoke, destroys at the end of a frame and advances simulated time.
// The host (host/) builds the scene, calls StartScene and then Frame once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Work handed from other threads to the main loop, run at the start of a frame.</summary>
    public static class MainThread
    {
        static readonly System.Collections.Concurrent.ConcurrentQueue<Action> queue = new System.Collections.Concurrent.ConcurrentQueue<Action>();
        public static void Post(Action a) => queue.Enqueue(a);
        public static int Pending => queue.Count;
        internal static void Clear() { while (queue.TryDequeue(out _)) { } }
        internal static void Run()
        {
            while (queue.TryDequeue(out var a))
                try { a(); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    public static class EngineHost
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        static float fixedAccumulator;
        /// <summary>What else advances once a frame after Update (the tween engines).</summary>
        public static readonly List<Action<float>> Tickers = new List<Action<float>>();

        /// <summary>False while the host builds the scene: Awake and OnEnable wait for StartScene.</summary>
        public static bool SceneStarted { get; private set; }
        /// <summary>True while the host builds the scene and its prefabs: what it makes stands in for them.</summary>
        public static bool BuildingScene { get; set; }

        class InvokeEntry { public MonoBehaviour owner; public string method; public float at, repeat; }

        /// <summary>Forgets every object and resets time: a new process, as far as the engine knows.</summary>
        public static void Reset()
        {
            foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear();
            SceneStarted = false; BuildingScene = false; fixedAccumulator = 0;
            Time.Reset();
            Input.Reset();
            Application.Reset();
            MainThread.Clear();
        }

        internal static void Register(GameObject go) => objects.Add(go);
        /// <summary>Host: the object and what lies below it are assets (prefabs), not objects of the scene.</summary>
        public static void MarkAsAsset(GameObject go) => go.isAsset = true;
        public static IEnumerable<GameObject> AllObjects() => objects.Where(o => !o.destroyed).ToArray();

        internal static Component MissingComponent(GameObject go, Type type) => Placeholders.MissingComponent(go, type);

        internal static GameObject FindActive(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            bool rooted = path.StartsWith("/");
            var parts = path.Trim('/').Split('/');
            foreach (var go in objects)
            {
                if (go.destroyed || !go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                var t = go.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.parent;
                    ok = t != null && t.name == parts[i];
                }
                if (ok && (!rooted || t.parent == null)) return go;
            }
            return null;
        }

        /// <summary>Unity has loaded the scene: wake every active object, then enable it.</summary>
        public static void StartScene()
        {
            SceneStarted = true;
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null && go.activeInHierarchy) Activate(go, false);
        }

        internal static void ComponentAdded(Component c)
        {
            if (!SceneStarted || !(c is MonoBehaviour mb) || !c.gameObject.activeInHierarchy) return;
            Awake(mb);
            if (mb.enabled) Enable(mb);
        }

        static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            if (mb.gameObject.isPlaceholder)
                try { Placeholders.FillFields(mb); } catch (Exception e) { Debug.LogException(e); }
            Call(mb, "Awake", null, false);
        }
        static void Enable(MonoBehaviour mb)
        {
            if (mb.onEnableCalled || mb.destroyed) return;
            mb.onEnableCalled = true;
            Call(mb, "OnEnable", null, false);
        }
        static void Disable(MonoBehaviour mb)
        {
            if (!mb.onEnableCalled) return;
            mb.onEnableCalled = false;
            // Disable stops every coroutine of the script, so setting enabled to false ends its
            // coroutines here as well. In Unity, only deactivating the GameObject or destroying
            // the script stops them, and a merely disabled script's coroutines keep running.
            StopCoroutines(mb, c => true);
            Call(mb, "OnDisable", null, false);
        }

        static void Activate(GameObject go, bool nested)
        {
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb) Awake(mb);
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb && mb.enabled && go.activeInHierarchy) Enable(mb);
            foreach (var ch in go.transform.children.ToArray()) if (ch.gameObject.activeSelf) Activate(ch.gameObject, true);
        }
        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb) Disable(mb);
            foreach (var ch in go.transform.children.ToArray()) if (ch.gameObject.activeSelf) Deactivate(ch.gameObject);
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (!SceneStarted) return;
            if (nowActive) Activate(go, false); else Deactivate(go);
        }
        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (!SceneStarted || !(b is MonoBehaviour mb) || !b.gameObject.activeInHierarchy) return;
            if (value) { Awake(mb); Enable(mb); } else Disable(mb);
        }

        // ---- messages ----
        public static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (methodCache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && x.GetParameters().Length <= Math.Max(argCount, 1) && !x.IsGenericMethodDefinition)
                     .OrderBy(x => Math.Abs(x.GetParameters().Length - argCount)).FirstOrDefault();
            return methodCache[key] = m;
        }

        /// <summary>Calls a message method by name; an exception is logged and the frame goes on.</summary>
        public static bool Call(MonoBehaviour mb, string name, object arg, bool withArg)
        {
            var m = FindMethod(mb.GetType(), name, withArg && arg != null ? 1 : 0);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try
            {
                var r = m.Invoke(mb, args);
                if (r is IEnumerator e && !mb.destroyed) StartCoroutine(mb, e, null);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            return true;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            var c = new Coroutine(owner, routine, methodName);
            if (!owner.gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"); c.done = true; return c; }
            coroutines.Add(c);
            Step(c);
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToArray()) { c.done = true; coroutines.Remove(c); }
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                var e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Finish(c); return; }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                var y = e.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                // WaitForSecondsRealtime is counted here on Time.time, the same scaled clock as
                // WaitForSeconds, unlike Unity, which counts it in unscaled real time.
                c.waitFor = y switch
                {
                    WaitForSeconds w => (object)(Time.time + w.seconds),
                    WaitForSecondsRealtime w => Time.time + w.seconds,
                    _ => y
                };
                if (y is CustomYieldInstruction cy && !cy.keepWaiting) continue;
                return;
            }
        }
        static void Finish(Coroutine c) { c.done = true; coroutines.Remove(c); }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
                // A coroutine started from Update that yields null, or any value not matched
                // below, is ready again in RunCoroutines(false) of the same frame, because that
                // pass runs after Update. Unity resumes such a coroutine only in the next frame.
                bool ready = c.waitFor switch
                {
                    WaitForEndOfFrame _ => endOfFrame,
                    _ when endOfFrame => false,
                    float t => Time.time >= t - 1e-5f,
                    Coroutine other => other.done,
                    CustomYieldInstruction cy => !cy.keepWaiting,
                    AsyncOperation op => op.isDone,
                    _ => true
                };
                if (ready) Step(c);
            }
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat) =>
            invokes.Add(new InvokeEntry { owner = mb, method = method, at = Time.time + time, repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour mb, string method) => invokes.RemoveAll(i => i.owner == (object)mb && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour mb, string method) => invokes.Any(i => i.owner == (object)mb && (method == null || i.method == method));

        static void RunInvokes()
        {
            foreach (var i in invokes.Where(i => Time.time >= i.at - 1e-5f).OrderBy(i => i.at).ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
                if (i.owner.isActiveAndEnabled || i.repeat <= 0) Call(i.owner, i.method, null, false);
            }
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float t) => pendingDestroy.Add((obj, Time.time + t));
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var ch in go.transform.children.ToArray()) DestroyNow(ch.gameObject);
                if (go.activeInHierarchy) Deactivate(go);
                foreach (var c in go.components.ToArray()) DestroyComponent(c);
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c && !(obj is Transform))
            {
                if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Disable(mb);
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, x => true);
                CancelInvoke(mb, null);
                if (mb.awoken) Call(mb, "OnDestroy", null, false);
            }
            c.destroyed = true;
        }

        // ---- clone ----
        internal static Object Clone(Object original, Transform parent, Vector3? pos, Quaternion? rot)
        {
            GameObject src = original is GameObject g ? g : ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool started = SceneStarted;
            SceneStarted = false;
            var copy = CloneTree(src, map);
            copy.name = src.name + "(Clone)";
            copy.isInstance = true;
            foreach (var pair in map.ToArray()) if (pair.Key is Component && !(pair.Key is Transform)) Remap((Component)pair.Value, map);
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach (var mb in copy.GetComponentsInChildren<MonoBehaviour>(true)) Placeholders.FillFields(mb);
            if (pos.HasValue) copy.transform.position = pos.Value;
            if (rot.HasValue) copy.transform.rotation = rot.Value;
            SceneStarted = started;
            if (started && copy.activeInHierarchy) Activate(copy, false);
            return original is GameObject ? copy : map[original];
        }
        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, isPlaceholder = src.isPlaceholder };
            go.activeSelfFlag = src.activeSelfFlag;
            map[src] = go; map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                // MemberwiseClone copies every field, private and non-serialized ones included,
                // and Remap then redirects references in all of them. Unity's Instantiate copies
                // only serialized fields.
                var copy = (Component)memberwise.Invoke(c, null);
                if (copy is Collider2D collider) Physics2D.Register(collider);
                copy.destroyed = false;
                copy.id = Object.NewId();
                copy.Attach(go);
                if (copy is MonoBehaviour mb) { mb.awoken = mb.started = mb.onEnableCalled = false; }
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var ch in src.transform.children)
                CloneTree(ch.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (var t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out var m)) f.SetValue(c, m);
                    else if (v is Array a && !f.FieldType.GetElementType().IsPrimitive)
                    {
                        var na = (Array)a.Clone();
                        for (int i = 0; i < na.Length; i++) if (na.GetValue(i) is Object e && map.TryGetValue(e, out var me)) na.SetValue(me, i);
                        f.SetValue(c, na);
                    }
                    else if (v is IList l && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var nl = (IList)Activator.CreateInstance(f.FieldType);
                        foreach (var e in l) nl.Add(e is Object eo && map.TryGetValue(eo, out var me) ? me : e);
                        f.SetValue(c, nl);
                    }
                }
        }

        // ---- the frame ----
        /// <summary>Runs one frame of <paramref name="dt"/> seconds: FixedUpdate steps, Start, Update,
        /// Invoke, coroutines, LateUpdate, end-of-frame coroutines, then pending destroys.</summary>
        public static void Frame(float dt)
        {
            NetworkClock.Start();
            long frameStart = NetworkClock.Now;
            Time.Advance(dt);
            MainThread.Run();
            fixedAccumulator += dt;
            // FixedUpdate reaches every awoken script before the Start pass below, so a script
            // woken this frame gets FixedUpdate before its Start, unlike Unity, which calls Start
            // before a script's first FixedUpdate.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Physics2D.Step(Time.fixedDeltaTime);
                ForEachLive(mb => Call(mb, "FixedUpdate", null, false));
            }
            ForEachLive(mb => { if (!mb.started) { mb.started = true; Call(mb, "Start", null, false); } });
            ForEachLive(mb => { if (mb.started) Call(mb, "Update", null, false); });
            RunInvokes();
            RunCoroutines(false);
            foreach (var tick in Tickers.ToArray()) tick(Time.deltaTime);
            ForEachLive(mb => { if (mb.started) Call(mb, "LateUpdate", null, false); });
            RunCoroutines(true);
            foreach (var p in pendingDestroy.Where(p => Time.time >= p.at - 1e-5f).ToArray())
            {
                pendingDestroy.Remove(p);
                DestroyNow(p.obj);
            }
            Input.EndFrame();
            NetworkClock.Pace(dt, frameStart);
        }

        static void ForEachLive(Action<MonoBehaviour> a)
        {
            foreach (var go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && mb.enabled && mb.awoken && go.activeInHierarchy) a(mb);
            }
        }

        /// <summary>Sends an application message (OnApplicationFocus, OnApplicationPause, OnApplicationQuit) to every live script.</summary>
        public static void Broadcast(string message, object arg = null) =>
            ForEachLive(mb => Call(mb, message, arg, arg != null));
    }
}
