// Stand-in of the Unity player loop: the frame (Start, Update, coroutines, Invoke, LateUpdate,
// end-of-frame destruction and scene loads), a fixed time step, Unity's message calls by name,
// Instantiate, and the log of exceptions that scripts throw (logged, then the frame goes on).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal class SceneData
    {
        public string name; public int buildIndex;
        public SceneData(string n, int i) { name = n; buildIndex = i; }
    }

    public static class Engine
    {
        /// <summary>
        /// Every frame advances game time by exactly this step, whereas Unity's frame time varies
        /// with the real time each frame takes.
        /// </summary>
        public const float FrameStep = 1f / 30f;
        internal static SceneData ActiveSceneInternal = new SceneData("", -1);
        internal static readonly SceneData DontDestroyScene = new SceneData("DontDestroyOnLoad", -1);
        internal static bool Building;
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, float at)> to_destroy = new List<(Object, float)>();
        /// <summary>Every exception a script threw, as logged; the tests fail on any.</summary>
        public static readonly List<string> Exceptions = new List<string>();
        public static int FrameCount;
        public static float Time;
        public static bool QuitRequested;
        /// <summary>Runs each frame after Update and the coroutines (the tween engines hook in here).</summary>
        public static event Action AfterUpdate;
        /// <summary>Runs when the player starts afresh (the tween engines drop their tweens).</summary>
        public static event Action OnReset;

        class InvokeEntry { public MonoBehaviour mb; public string method; public float at, rate; }

        /// <summary>Clears every object and timer: a fresh player, as at program start.</summary>
        public static void Reset()
        {
            OnReset?.Invoke();
            Device.Reset();
            foreach (var r in roots.ToArray()) DestroyNow(r, false);
            roots.Clear(); live.Clear(); coroutines.Clear(); invokes.Clear(); to_destroy.Clear();
            Exceptions.Clear(); FrameCount = 0; Time = 0; QuitRequested = false;
            SceneManagement.SceneManager.ResetState();
            Resources.ClearCache();
            ActiveSceneInternal = new SceneData("", -1);
        }

        internal static void Register(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void MakeRoot(GameObject go) { if (!go.is_asset && !go.destroyed) Register(go); }
        public static IEnumerable<GameObject> Roots()
        {
            return roots.Where(r => !r.destroyed && r.transform.parent == null && !r.is_asset).ToArray();
        }
        public static IEnumerable<GameObject> AllObjects()
        {
            var list = new List<GameObject>();
            foreach (var r in Roots()) Walk(r, list);
            return list;
        }
        static void Walk(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (var c in go.transform.children.ToArray()) Walk(c.gameObject, list);
        }

        public static void LogException(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Exceptions.Add(e.ToString());
            Console.Error.WriteLine("Exception: " + e);
        }

        // ---- messages -------------------------------------------------------------------
        static readonly Dictionary<(Type, string), MethodInfo> method_cache = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type t, string name)
        {
            if (method_cache.TryGetValue((t, name), out var m)) return m;
            for (var ty = t; ty != null && m == null; ty = ty.BaseType)
                m = ty.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                      .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            method_cache[(t, name)] = m;
            return m;
        }

        /// <summary>Calls a message by name, as Unity does; returns whether the method exists.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg, bool withArg)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            try
            {
                var ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                    args = new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
                var r = m.Invoke(mb, args);
                if (r is IEnumerator e) StartCoroutine(mb, e, name);
            }
            catch (Exception e) { LogException(e); }
            return true;
        }

        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            live.Add(mb);
            Call(mb, "Awake", null, false);
            if (mb._enabled && mb.go.activeInHierarchy && !mb.destroyed) Call(mb, "OnEnable", null, false);
        }

        internal static void AwakenTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray()) Awaken(c);
            foreach (var ch in go.transform.children.ToArray()) AwakenTree(ch.gameObject);
        }

        internal static void ActiveChanged(GameObject go, bool now)
        {
            if (go.is_asset || go.destroyed) return;
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (now) { if (!mb.awoken) Awaken(mb); else if (mb._enabled) Call(mb, "OnEnable", null, false); }
                else
                {
                    if (mb.awoken && mb._enabled) Call(mb, "OnDisable", null, false);
                    StopCoroutines(mb, x => true);
                }
            }
            foreach (var ch in go.transform.children.ToArray())
                if (ch.gameObject.active_self) ActiveChanged(ch.gameObject, now);
        }

        // ---- the frame ------------------------------------------------------------------
        public static void Step()
        {
            WWW.Settle();
            // What a scene's Awake destroyed (a second copy of a kept object) is gone before Start.
            DestroyDue();
            foreach (var mb in live.ToArray())
                if (!mb.destroyed && !mb.started && mb.isActiveAndEnabled) { mb.started = true; Call(mb, "Start", null, false); }
            foreach (var mb in live.ToArray())
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Call(mb, "Update", null, false);
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.Ready()) Advance(c);
            try { AfterUpdate?.Invoke(); } catch (Exception e) { LogException(e); }
            coroutines.RemoveAll(c => c.done);
            foreach (var inv in invokes.ToArray())
            {
                if (inv.mb.destroyed) { invokes.Remove(inv); continue; }
                if (Time + 1e-4f < inv.at) continue;
                if (inv.rate < 0) invokes.Remove(inv); else inv.at += Math.Max(inv.rate, FrameStep);
                Call(inv.mb, inv.method, null, false);
            }
            foreach (var mb in live.ToArray())
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Call(mb, "LateUpdate", null, false);
            FrameCount++;
            Time += FrameStep;
            DestroyDue();
            live.RemoveAll(m => m.destroyed);
            SceneManagement.SceneManager.EndOfFrame();
        }

        /// <summary>Runs frames for the given game time.</summary>
        public static void Run(float seconds)
        {
            int n = Math.Max(1, (int)Math.Ceiling(seconds / FrameStep));
            for (int i = 0; i < n && !QuitRequested; i++) Step();
        }

        // ---- coroutines and Invoke -------------------------------------------------------
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
        {
            var c = new Coroutine { owner = mb, root = routine, method = method };
            c.stack.Push(routine);
            if (!mb.go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because " + mb.name + " is inactive"); c.done = true; return c; }
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { LogException(e); c.done = true; return; }
                if (!moved) { c.stack.Pop(); if (c.stack.Count == 0) c.done = true; continue; }
                var cur = top.Current;
                if (cur is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.Wait(cur);
                return;
            }
        }

        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> match)
        {
            foreach (var c in coroutines) if (c.owner == (object)mb && match(c)) c.done = true;
        }
        internal static void AddInvoke(MonoBehaviour mb, string method, float t, float rate)
        {
            invokes.Add(new InvokeEntry { mb = mb, method = method, at = Time + t, rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(i => i.mb == (object)mb && (method == null || i.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return invokes.Any(i => i.mb == (object)mb && i.method == method);
        }

        // ---- destruction ----------------------------------------------------------------
        internal static void Destroy(Object o, float t) { to_destroy.Add((o, Time + t)); }

        static void DestroyDue()
        {
            foreach (var d in to_destroy.ToArray())
                if (d.at <= Time) { to_destroy.Remove(d); DestroyNow(d.obj); }
        }

        internal static void DestroyNow(Object o) { DestroyNow(o, true); }
        static void DestroyNow(Object o, bool messages)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                bool active = go.activeInHierarchy;
                foreach (var ch in go.transform.children.ToArray()) DestroyNow(ch.gameObject, messages);
                foreach (var c in go.components.ToArray()) DestroyComponent(c, messages && active);
                go.destroyed = true;
                if (go.transform._parent != null) go.transform._parent.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (o is Component c)
            {
                DestroyComponent(c, messages && c.go.activeInHierarchy);
                c.go.components.Remove(c);
            }
            else o.destroyed = true;
        }
        static void DestroyComponent(Component c, bool messages)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (messages && mb.awoken && mb._enabled) Call(mb, "OnDisable", null, false);
                if (mb.awoken) Call(mb, "OnDestroy", null, false);
                StopCoroutines(mb, x => true);
                CancelInvoke(mb, null);
            }
            c.destroyed = true;
        }

        // ---- Instantiate ----------------------------------------------------------------
        internal static Object Instantiate(Object original, Transform parent, bool worldStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // Any other Object, such as an asset, comes back as itself rather than as a copy,
            // unlike Unity, which returns a new clone of it.
            if (src == null) return original;
            var map = new Dictionary<Object, Object>();
            GameObject copy;
            Building = true;
            try { copy = CloneTree(src, map); FixTree(src, map); }
            finally { Building = false; }
            copy.name = src.name + "(Clone)";
            copy.is_asset = false;
            copy.scene = ActiveSceneInternal;
            SetAsset(copy, false);
            if (parent != null) copy.transform.SetParent(parent, worldStays);
            else Register(copy);
            AwakenTree(copy);
            return original is GameObject ? copy : map[original];
        }
        static void SetAsset(GameObject go, bool v)
        {
            go.is_asset = v;
            foreach (var c in go.transform.children) SetAsset(c.gameObject, v);
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            map[src] = go;
            map[src.transform] = go.transform;
            go.active_self = src.active_self; go.tag = src.tag; go.layer = src.layer;
            var st = src.transform; var dt = go.transform;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            if (st is RectTransform sr && dt is RectTransform dr)
            { dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; dr.pivot = sr.pivot; dr.sizeDelta = sr.sizeDelta; }
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = go;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (var ch in st.children)
            {
                var cc = CloneTree(ch.gameObject, map);
                cc.transform._parent = dt;
                dt.children.Add(cc.transform);
            }
            return go;
        }

        static void FixTree(GameObject src, Dictionary<Object, Object> map)
        {
            foreach (var c in src.components)
                if (!(c is Transform) && !c.destroyed) CopyFields(c, (Component)map[c], map);
            foreach (var ch in src.transform.children) FixTree(ch.gameObject, map);
        }

        static bool IsEngineType(Type t) { return t.Assembly != typeof(Engine).Assembly ? t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace.StartsWith("TMPro")) : true; }

        /// <summary>Unity copies a component's serialized state; engine components copy whole.</summary>
        internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    if (!engine && !Serialized.IsSerialized(f)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
            if (from is Behaviour b) ((Behaviour)to)._enabled = b._enabled;
        }

        internal static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Events.UnityEventBase ev: return ev.CloneFor(map);
                case Array a:
                    var na = (Array)a.Clone();
                    if (!a.GetType().GetElementType().IsValueType)
                        for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                    return na;
                case IList l when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) nl.Add(CopyValue(x, map));
                    return nl;
                // An instance of a [Serializable] class lands here and is shared by the original
                // and the clone, whereas Unity's Instantiate gives the clone its own copy of such
                // serialized data.
                default: return v;
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object wait; int frame; float until;

        internal void Wait(object w)
        {
            wait = w; frame = Engine.FrameCount;
            if (w is WaitForSeconds s) until = Engine.Time + s.seconds;
            if (w is WaitForSecondsRealtime r) until = Engine.Time + r.seconds;
        }
        internal bool Ready()
        {
            switch (wait)
            {
                case WaitForSeconds _: case WaitForSecondsRealtime _: return Engine.Time + 1e-4f >= until;
                case AsyncOperation op: return op.isDone;
                case Coroutine c: return c.done;
                case CustomYieldInstruction ci: return !ci.keepWaiting;
                default: return Engine.FrameCount > frame;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float s) { seconds = s; } }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        internal float seconds; public WaitForSecondsRealtime(float s) { seconds = s; }
        /// <summary>
        /// Because keepWaiting is always false and the coroutine loop treats this object as a
        /// nested enumerator, MoveNext ends it at once, so a coroutine that yields it goes straight
        /// on in the same frame, unlike Unity, which waits the given seconds of unscaled real time.
        /// </summary>
        public override bool keepWaiting { get { return false; } }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        public bool isDone { get { return done; } }
        /// <summary>
        /// Reads 0.9 from the start until the operation is done, whereas Unity's progress rises
        /// from 0.
        /// </summary>
        public float progress { get { return done ? 1f : 0.9f; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }
}
