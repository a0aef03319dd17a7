// Stand-in for the DOTween tween library (namespace DG.Tweening), which is not served here: real tweens advanced
// by the engine stand-in's frames, with only the members the game calls. A tween plays by itself unless put in a
// Sequence, starts on the next frame, reads its start value when its delay is over, and dies with its target.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, OutBack, InOutSine, InOutBack }

    public abstract class Tween
    {
        internal object target;
        internal float delay, duration, elapsed;
        internal int loops = 1, loopsDone;
        internal bool started, killed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal readonly int createdFrame = Engine.frame;

        internal abstract void Begin();
        internal abstract void Goto(float time);
        internal virtual void Rewind() { }

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete)
            {
                if (!started) Begin();
                started = true;
                Goto(duration);
                killed = true;
                if (onComplete != null) onComplete();
            }
            killed = true;
        }

        /// <summary>Moves the tween on by dt; true once it is over.</summary>
        internal bool Advance(float dt)
        {
            if (killed) return true;
            if (DOTween.IsDead(target))
            {
                killed = true;
                return true;
            }
            elapsed += dt;
            if (elapsed < delay - 1e-4f) return false;
            if (!started)
            {
                started = true;
                Begin();
            }
            while (!killed)
            {
                float t = elapsed - delay;
                if (t < duration - 1e-4f)
                {
                    Goto(t);
                    return false;
                }
                Goto(duration);
                if (killed) return true;
                if (duration <= 0f || (loops >= 0 && ++loopsDone >= loops))
                {
                    killed = true;
                    if (onComplete != null) onComplete();
                    return true;
                }
                elapsed -= duration;
                Rewind();
            }
            return true;
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Action<float>> m_begin;
        Action<float> m_apply;

        /// <summary>begin reads the start value and returns what sets the value at an eased progress.</summary>
        internal Tweener(object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            m_begin = begin;
        }

        internal override void Begin()
        {
            m_apply = m_begin();
        }

        internal override void Goto(float time)
        {
            m_apply(duration <= 0f ? 1f : DOTween.Evaluate(ease, Math.Min(time / duration, 1f)));
        }
    }

    sealed class CallbackTween : Tween
    {
        readonly TweenCallback m_callback;

        internal CallbackTween(TweenCallback callback)
        {
            m_callback = callback;
        }

        internal override void Begin() { }

        internal override void Goto(float time)
        {
            m_callback();
        }
    }

    public class Sequence : Tween
    {
        class Item
        {
            public float at;
            public Tween tween;
            public bool done;
        }

        readonly List<Item> m_items = new List<Item>();
        float m_lastAt;

        internal Sequence() { }

        Sequence Insert(float at, Tween t)
        {
            DOTween.s_tweens.Remove(t);
            m_items.Add(new Item { at = at + t.delay, tween = t });
            duration = Math.Max(duration, at + t.delay + t.duration);
            return this;
        }

        public Sequence Append(Tween t)
        {
            m_lastAt = duration;
            return Insert(duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(m_lastAt, t);
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            return Insert(duration, new CallbackTween(callback));
        }

        public Sequence Play()
        {
            return this;
        }

        internal override void Begin() { }

        internal override void Goto(float time)
        {
            foreach (Item item in m_items)
            {
                if (item.done || time < item.at - 1e-4f) continue;
                Tween t = item.tween;
                if (t.killed || DOTween.IsDead(t.target))
                {
                    item.done = true;
                    continue;
                }
                if (!t.started)
                {
                    t.started = true;
                    t.Begin();
                }
                // Loops of a tween inside a Sequence are ignored in this stub: it plays once, and
                // Insert counts one pass in the length. DOTween plays its loops and counts them.
                float local = Math.Min(time - item.at, t.duration);
                t.Goto(local);
                if (local >= t.duration - 1e-4f)
                {
                    item.done = true;
                    if (t.onComplete != null) t.onComplete();
                }
                if (killed) return;
            }
        }

        internal override void Rewind()
        {
            foreach (Item item in m_items)
            {
                item.done = false;
                item.tween.Rewind();
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> s_tweens = new List<Tween>();

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        internal static T Add<T>(T t) where T : Tween
        {
            s_tweens.Add(t);
            return t;
        }

        public static int Kill(object target, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in s_tweens.ToArray())
            {
                if (t.target == target && !t.killed)
                {
                    t.Kill(complete);
                    n++;
                }
            }
            return n;
        }

        internal static bool IsDead(object target)
        {
            UnityEngine.Object o = target as UnityEngine.Object;
            return (object)o != null && o == null;
        }

        /// <summary>Advances the tweens made before this frame.</summary>
        internal static void Tick(float dt)
        {
            foreach (Tween t in s_tweens.ToArray())
            {
                if (t.createdFrame < Engine.frame && t.Advance(dt)) s_tweens.Remove(t);
            }
            s_tweens.RemoveAll(t => t.killed);
        }

        internal static void Clear()
        {
            s_tweens.Clear();
        }

        internal static float Evaluate(Ease ease, float p)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear:
                    return p;
                case Ease.OutBack:
                    p -= 1f;
                    return p * p * ((s + 1f) * p + s) + 1f;
                case Ease.InOutSine:
                    return -0.5f * (Mathf.Cos(Mathf.PI * p) - 1f);
                case Ease.InOutBack:
                    const float s2 = s * 1.525f;
                    p *= 2f;
                    if (p < 1f) return 0.5f * (p * p * ((s2 + 1f) * p - s2));
                    p -= 2f;
                    return 0.5f * (p * p * ((s2 + 1f) * p + s2) + 2f);
                default:
                    return -p * (p - 2f);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>-1 loops forever.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(object target, float duration, Func<Action<float>> begin)
        {
            return DOTween.Add(new Tweener(target, duration, begin));
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, duration, () => { Vector3 a = t.position; return p => t.position = Vector3.LerpUnclamped(a, endValue, p); });
        }

        public static Tweener DOMoveX(this Transform t, float endValue, float duration)
        {
            return To(t, duration, () => { float a = t.position.x; return p => { Vector3 v = t.position; v.x = Mathf.LerpUnclamped(a, endValue, p); t.position = v; }; });
        }

        public static Tweener DOMoveY(this Transform t, float endValue, float duration)
        {
            return To(t, duration, () => { float a = t.position.y; return p => { Vector3 v = t.position; v.y = Mathf.LerpUnclamped(a, endValue, p); t.position = v; }; });
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, duration, () => { Vector3 a = t.localPosition; return p => t.localPosition = Vector3.LerpUnclamped(a, endValue, p); });
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
        {
            return To(t, duration, () => { float a = t.localPosition.x; return p => t.localPosition.x = Mathf.LerpUnclamped(a, endValue, p); });
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return To(t, duration, () => { Vector3 a = t.localScale; return p => t.localScale = Vector3.LerpUnclamped(a, Vector3.one * endValue, p); });
        }

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
        {
            // Lerps each Euler angle straight, so 350 to 10 turns 340 degrees. DOTween's default
            // rotate mode takes the shortest way, 20 degrees.
            return To(t, duration, () => { Vector3 a = t.eulerAngles; return p => t.eulerAngles = Vector3.LerpUnclamped(a, endValue, p); });
        }

        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration)
        {
            // Writes localPosition.x from a start read off anchoredPosition.x. DOTween reads and
            // writes anchoredPosition.x.
            return To(t, duration, () => { float a = t.anchoredPosition.x; return p => t.localPosition.x = Mathf.LerpUnclamped(a, endValue, p); });
        }

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration)
        {
            // As in DOAnchorPosX, on y.
            return To(t, duration, () => { float a = t.anchoredPosition.y; return p => t.localPosition.y = Mathf.LerpUnclamped(a, endValue, p); });
        }

        /// <summary>Hops numJumps times, jumpPower high, while moving to endValue.</summary>
        public static Sequence DOJumpAnchorPos(this RectTransform t, Vector2 endValue, float jumpPower, int numJumps, float duration)
        {
            Sequence s = DOTween.Sequence();
            s.target = t;
            s.Append(new Tweener(t, duration, () =>
            {
                Vector2 a = t.anchoredPosition;
                return p =>
                {
                    float f = p * numJumps % 1f;
                    t.anchoredPosition = new Vector2(Mathf.LerpUnclamped(a.x, endValue.x, p), Mathf.LerpUnclamped(a.y, endValue.y, p) + jumpPower * 4f * f * (1f - f));
                };
            }).SetEase(Ease.Linear));
            return s;
        }

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
        {
            return To(r, duration, () => { float a = r.color.a; return p => r.color.a = Mathf.LerpUnclamped(a, endValue, p); });
        }

        public static Tweener DOColor(this Image image, Color endValue, float duration)
        {
            return To(image, duration, () => { Color a = image.color; return p => image.color = Color.LerpUnclamped(a, endValue, p); });
        }

        public static Tweener DOFillAmount(this Image image, float endValue, float duration)
        {
            return To(image, duration, () => { float a = image.fillAmount; return p => image.fillAmount = Mathf.LerpUnclamped(a, endValue, p); });
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
