// Stand-in for DOTween's extension methods (not available here): settings, control, and the shortcuts the game calls.
using System;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t is Tweener tweener)
                tweener.ease = ease;
            return t;
        }

        /// <summary>-1 loops forever; each loop restarts from the beginning.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (t == null || t.nested)
                return s;
            if (t.killed && t.begun)
            {
                // A zero-duration tween applied at creation: undo it, the sequence plays it in its turn.
                t.BackToStart();
                t.killed = false;
                t.completedLoops = 0;
            }
            t.nested = true;
            s.Add(t, null, t.duration);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.Add(null, null, Math.Max(interval, 0));
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            // Like DOTween, a null sequence is skipped rather than thrown on.
            if (s == null) return null;
            s.Add(null, callback, 0);
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static T Pause<T>(this T t) where T : Tween
        {
            t.playing = false;
            return t;
        }

        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1)
        {
            if (t.killed || t.nested)
                return;
            t.BackToStart();
            t.completedLoops = 0;
            t.playing = true;
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            t?.DoKill();
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Makes a tween on target; startup runs at its first update, capturing start values and
        /// returning the setter of eased progress. A zero-duration tween applies at once.</summary>
        internal static TweenerCore<T1, T2, TOptions> To<T1, T2, TOptions>(UnityEngine.Object target, float duration, Func<Action<float>> startup)
        {
            var t = DOTween.Register(new TweenerCore<T1, T2, TOptions> { target = target, duration = Math.Max(duration, 0), startup = startup });
            if (t.duration <= 0)
                t.Update(0);
            return t;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return To<Vector3, Vector3, VectorOptions>(target, duration, () =>
            {
                var start = target.localPosition;
                return p => target.localPosition = Vector3.Lerp(start, endValue, p);
            });
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return To<Vector3, Vector3, VectorOptions>(target, duration, () =>
            {
                var start = target.localPosition.x;
                return p => { var v = target.localPosition; v.x = start + (endValue - start) * p; target.localPosition = v; };
            });
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return To<Vector3, Vector3, VectorOptions>(target, duration, () =>
            {
                var start = target.localPosition.z;
                return p => { var v = target.localPosition; v.z = start + (endValue - start) * p; target.localPosition = v; };
            });
        }

        /// <summary>Relative and additive: each update adds only the change since the last one, so other
        /// moves on the same transform blend in.</summary>
        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            return To<Vector3, Vector3, VectorOptions>(target, duration, () =>
            {
                var done = Vector3.zero;
                return p => { var now = byValue * p; target.position += now - done; done = now; };
            });
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return To<Color, Color, ColorOptions>(target, duration, () =>
            {
                var start = target.color.a;
                return p => { var c = target.color; c.a = start + (endValue - start) * p; target.color = c; };
            });
        }
    }
}
