// Stand-in of DOTween (DG.Tweening): tweens and sequences run over the engine's frames, with
// their delays, loops, easing (linear and a plain ease-out), updates and completion callbacks,
// and end on their end value. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, OutBack }
    /// <summary>
    /// Incremental loops run as Restart in this stub, unlike DOTween, where each Incremental loop
    /// carries on from the previous loop's end value.
    /// </summary>
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }
    public delegate void TweenCallback();
    public delegate T DOGetter<T>();
    public delegate void DOSetter<T>(T v);

    public abstract class Tween
    {
        internal float duration, delay, elapsed;
        internal int loops = 1, done_loops;
        internal LoopType loop_type;
        internal Ease ease = Ease.OutQuad;
        internal bool relative, playing = true, killed, started, nested;
        internal TweenCallback on_update, on_complete;

        internal Tween() { DOTween.Add(this); }
        public float Duration() { return duration; }
        public bool IsPlaying() { return playing && !killed; }
        public void Kill(bool complete = false) { if (complete && !killed) Goto(1f, true); killed = true; }
        public void Play() { playing = true; }
        public void Pause() { playing = false; }
        public void Complete() { Kill(true); }

        internal float Eased(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                // The sine eases fall back on quadratic curves here, and OutSine and OutBack use
                // the plain quadratic ease-out, so OutBack never overshoots as it does in DOTween.
                case Ease.InQuad: case Ease.InSine: return t * t;
                case Ease.InOutQuad: case Ease.InOutSine: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                default: return 1 - (1 - t) * (1 - t);
            }
        }
        internal abstract void Begin();
        internal abstract void Apply(float t);

        /// <summary>Moves the tween to a point of one loop, 0..1; at the end, on to the next loop.</summary>
        internal void Goto(float t, bool last)
        {
            if (!started) { started = true; Begin(); }
            Apply(loop_type == LoopType.Yoyo && done_loops % 2 == 1 ? 1 - t : t);
            on_update?.Invoke();
            if (last && on_complete != null) on_complete();
        }

        /// <summary>Advances by dt; returns false when finished.</summary>
        internal bool Advance(float dt)
        {
            if (killed) return false;
            if (!playing) return true;
            elapsed += dt;
            if (elapsed < delay) return true;
            float t = duration <= 0 ? 1f : (elapsed - delay) / duration;
            while (t >= 1f)
            {
                done_loops++;
                bool last = loops >= 0 && done_loops >= loops;
                if (last) { Goto(1f, false); killed = true; on_complete?.Invoke(); return false; }
                Goto(1f, false);
                if (loop_type == LoopType.Restart) started = false;
                elapsed -= duration; t -= 1f;
            }
            Goto(Eased(t), false);
            return true;
        }
    }

    public class Tweener : Tween
    {
        readonly Action begin; readonly Action<float> apply;
        internal Tweener(Action begin, Action<float> apply, float d) { this.begin = begin; this.apply = apply; duration = d; }
        internal override void Begin() { begin(); }
        internal override void Apply(float t) { apply(t); }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween t)> items = new List<(float, Tween)>();
        readonly List<(float at, TweenCallback c)> callbacks = new List<(float, TweenCallback)>();
        float last_start, fired_to = -1f;
        internal Sequence() { ease = Ease.Linear; }
        void Own(Tween t) { t.nested = true; DOTween.Remove(t); }
        public Sequence Append(Tween t) { Own(t); last_start = duration; items.Add((duration, t)); duration += t.delay + t.duration * Math.Max(1, t.loops); return this; }
        public Sequence Join(Tween t) { Own(t); items.Add((last_start, t)); duration = Math.Max(duration, last_start + t.delay + t.duration); return this; }
        public Sequence Insert(float at, Tween t) { Own(t); items.Add((at, t)); duration = Math.Max(duration, at + t.delay + t.duration); return this; }
        public Sequence AppendInterval(float i) { duration += i; return this; }
        public Sequence AppendCallback(TweenCallback c) { callbacks.Add((duration, c)); return this; }
        internal override void Begin() { fired_to = -1f; }
        internal override void Apply(float t)
        {
            float now = t * duration;
            foreach (var it in items)
            {
                float local = now - it.at - it.t.delay;
                if (local < 0) continue;
                if (!it.t.started) { it.t.started = true; it.t.Begin(); }
                float u = it.t.duration <= 0 ? 1f : Math.Min(1f, local / it.t.duration);
                it.t.Apply(it.t.Eased(u));
                it.t.on_update?.Invoke();
                if (u >= 1f && !it.t.killed) { it.t.killed = true; it.t.on_complete?.Invoke(); }
            }
            foreach (var c in callbacks) if (c.at > fired_to && c.at <= now) c.c();
            fired_to = now;
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;
        internal static void Add(Tween t)
        {
            if (!hooked) { hooked = true; Engine.AfterUpdate += Update; Engine.OnReset += () => tweens.Clear(); }
            tweens.Add(t);
        }
        internal static void Remove(Tween t) { tweens.Remove(t); }
        static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                bool go;
                try { go = t.Advance(Engine.FrameStep); }
                catch (Exception e) { Engine.LogException(e); go = false; }
                if (!go) tweens.Remove(t);
            }
        }
        /// <summary>
        /// Init has an empty body and ignores its arguments in this stub, whereas DOTween's Init
        /// sets up tween recycling, safe mode and log behaviour.
        /// </summary>
        public static void Init(bool recycle = false, bool safe = true, LogBehaviour log = LogBehaviour.ErrorsOnly) { }
        public static Sequence Sequence() { return new Sequence(); }

        internal static Tweener Make<T>(DOGetter<T> get, DOSetter<T> set, T end, float d, Func<T, T, float, T> lerp)
        {
            T from = default(T);
            return new Tweener(() => from = get(), t => set(lerp(from, end, t)), d);
        }
        public static Tweener To(DOGetter<float> g, DOSetter<float> s, float end, float d) { return Make(g, s, end, d, (a, b, t) => a + (b - a) * t); }
        public static Tweener To(DOGetter<double> g, DOSetter<double> s, double end, float d) { return Make(g, s, end, d, (a, b, t) => a + (b - a) * t); }
        public static Tweener To(DOGetter<int> g, DOSetter<int> s, int end, float d) { return Make(g, s, end, d, (a, b, t) => (int)Math.Round(a + (b - a) * (double)t)); }
        public static Tweener To(DOGetter<long> g, DOSetter<long> s, long end, float d) { return Make(g, s, end, d, (a, b, t) => (long)Math.Round(a + (b - a) * (double)t)); }
        public static Tweener To(DOGetter<Vector2> g, DOSetter<Vector2> s, Vector2 end, float d) { return Make(g, s, end, d, (a, b, t) => a + (b - a) * t); }
        public static Tweener To(DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float d) { return Make(g, s, end, d, (a, b, t) => a + (b - a) * t); }
        public static Tweener To(DOGetter<Color> g, DOSetter<Color> s, Color end, float d) { return Make(g, s, end, d, (a, b, t) => Color.Lerp(a, b, t)); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease e) where T : Tween { t.ease = e; return t; }
        public static T SetDelay<T>(this T t, float d) where T : Tween { t.delay = d; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType type) where T : Tween { t.loops = loops; t.loop_type = type; return t; }
        /// <summary>
        /// Only the Transform shortcuts built by V3 read this flag here; DOTween.To and the anchor,
        /// size, fade and scale-Y shortcuts ignore it, whereas DOTween makes the end value of every
        /// tween relative.
        /// </summary>
        public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
        /// <summary>
        /// SetAutoKill and SetUpdate return the tween unchanged in this stub, so finished tweens
        /// are always dropped and time always advances by Engine.FrameStep. DOTween can instead
        /// keep a finished tween alive or run it independent of the time scale.
        /// </summary>
        public static T SetAutoKill<T>(this T t, bool k = true) where T : Tween { return t; }
        public static T SetUpdate<T>(this T t, bool independent) where T : Tween { return t; }
        public static T OnUpdate<T>(this T t, TweenCallback c) where T : Tween { t.on_update = c; return t; }
        public static T OnComplete<T>(this T t, TweenCallback c) where T : Tween { t.on_complete = c; return t; }
    }

    public static class ShortcutExtensions
    {
        /// <summary>A move to end, or by end once SetRelative; a one-axis move sets only its axis.</summary>
        static Tweener V3(Func<Vector3> get, Action<Vector3> set, Vector3 end, float d)
        {
            Vector3 from = Vector3.zero;
            Tweener tw = null;
            tw = new Tweener(() => from = get(), t =>
            {
                var target = tw.relative ? from + end : end;
                var v = from + (target - from) * t;
                set(v);
            }, d);
            return tw;
        }
        /// <summary>
        /// The snap argument is ignored here; in DOTween it rounds the moved values to whole
        /// numbers.
        /// </summary>
        public static Tweener DOMove(this Transform tr, Vector3 end, float d, bool snap = false) { return V3(() => tr.position, v => tr.position = v, end, d); }
        public static Tweener DOMoveX(this Transform tr, float x, float d, bool snap = false)
        {
            return V3(() => tr.position, v => tr.position = new Vector3(v.x, tr.position.y, tr.position.z), new Vector3(x, 0, 0), d);
        }
        public static Tweener DOMoveY(this Transform tr, float y, float d, bool snap = false)
        {
            return V3(() => tr.position, v => tr.position = new Vector3(tr.position.x, v.y, tr.position.z), new Vector3(0, y, 0), d);
        }
        public static Tweener DOLocalMoveY(this Transform tr, float y, float d, bool snap = false)
        {
            return V3(() => tr.localPosition, v => tr.localPosition = new Vector3(tr.localPosition.x, v.y, tr.localPosition.z), new Vector3(0, y, 0), d);
        }
        public static Tweener DOScale(this Transform tr, Vector3 end, float d) { return V3(() => tr.localScale, v => tr.localScale = v, end, d); }
        public static Tweener DOScale(this Transform tr, float end, float d) { return tr.DOScale(new Vector3(end, end, end), d); }
        public static Tweener DOScaleY(this Transform tr, float y, float d)
        {
            return DOTween.To(() => tr.localScale.y, v => tr.localScale = new Vector3(tr.localScale.x, v, tr.localScale.z), y, d);
        }
        public static Tweener DORotate(this Transform tr, Vector3 end, float d)
        {
            return V3(() => tr.eulerAngles, v => tr.eulerAngles = v, end, d);
        }
        public static Tweener DOAnchorPosX(this RectTransform rt, float x, float d, bool snap = false)
        {
            return DOTween.To(() => rt.anchoredPosition.x, v => rt.anchoredPosition = new Vector2(v, rt.anchoredPosition.y), x, d);
        }
        public static Tweener DOAnchorPosY(this RectTransform rt, float y, float d, bool snap = false)
        {
            return DOTween.To(() => rt.anchoredPosition.y, v => rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, v), y, d);
        }
        public static Tweener DOSizeDelta(this RectTransform rt, Vector2 end, float d, bool snap = false)
        {
            return DOTween.To(() => rt.sizeDelta, v => rt.sizeDelta = v, end, d);
        }
        public static Tweener DOFade(this CanvasGroup cg, float end, float d) { return DOTween.To(() => cg.alpha, v => cg.alpha = v, end, d); }
        public static Tweener DOFade(this UnityEngine.UI.Graphic g, float end, float d)
        {
            return DOTween.To(() => g.color.a, v => g.color = new Color(g.color.r, g.color.g, g.color.b, v), end, d);
        }
    }
}
