// Stand-in for DOTween (not available here): tweens and sequences advanced by EngineLoop.Frame on scaled time.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only seven ease types exist here, fewer than DOTween, which also offers curves such as
    /// OutBounce and InElastic.
    /// </summary>
    public enum Ease
    {
        Linear, InSine, OutSine, OutQuad, InOutQuad, InExpo, InOutExpo
    }

    public static class DOTween
    {
        static readonly List<Tween> s_Active = new List<Tween>();

        public static Sequence Sequence()
        {
            return Register(new Sequence());
        }

        internal static T Register<T>(T t) where T : Tween
        {
            s_Active.Add(t);
            return t;
        }

        /// <summary>Advances every playing top-level tween by dt (scaled seconds); called once a frame.</summary>
        internal static void Tick(float dt)
        {
            foreach (var t in s_Active.ToArray())
            {
                if (!t.killed && !t.nested && t.playing)
                    t.Update(dt);
            }
            s_Active.RemoveAll(t => t.killed || t.nested);
        }

        internal static float Evaluate(Ease ease, float p)
        {
            switch (ease)
            {
                case Ease.InSine: return Easings.SineEaseIn(p);
                case Ease.OutSine: return Easings.SineEaseOut(p);
                case Ease.OutQuad: return Easings.QuadraticEaseOut(p);
                case Ease.InOutQuad: return Easings.QuadraticEaseInOut(p);
                case Ease.InExpo: return Easings.ExponentialEaseIn(p);
                case Ease.InOutExpo: return Easings.ExponentialEaseInOut(p);
                default: return p;
            }
        }
    }

    public abstract class Tween
    {
        internal float duration, position;
        internal int loops = 1, completedLoops;
        internal bool playing = true, killed, nested, begun;

        /// <summary>Applies the stretch (from, to] of one cycle; from itself too when includeFrom.</summary>
        internal abstract void Run(float from, float to, bool includeFrom);

        /// <summary>Puts what was changed back to the start of the cycle, without callbacks.</summary>
        internal abstract void Rewind();

        internal abstract bool TargetGone();

        internal void Update(float dt)
        {
            if (TargetGone())
            {
                DoKill();
                return;
            }
            float rest = dt;
            while (!killed && playing)
            {
                float to = position + rest;
                bool end = to >= duration;
                if (end)
                {
                    rest = to - duration;
                    to = duration;
                }
                Run(position, to, !begun);
                begun = true;
                position = to;
                if (!end || killed)
                    return;
                if ((loops >= 0 && ++completedLoops >= Math.Max(loops, 1)) || duration <= 0)
                {
                    killed = true;
                    return;
                }
                // Each further cycle rewinds to the start; DOTween's Yoyo and Incremental loop
                // types have no counterpart here.
                BackToStart();
                if (rest <= 0)
                    return;
            }
        }

        internal void BackToStart()
        {
            Rewind();
            position = 0;
            begun = false;
        }

        internal virtual void DoKill()
        {
            killed = true;
        }
    }

    public abstract class Tweener : Tween
    {
        internal UnityEngine.Object target;
        internal Ease ease = Ease.OutQuad;
        internal Func<Action<float>> startup;
        Action<float> m_Setter;

        internal override void Run(float from, float to, bool includeFrom)
        {
            m_Setter ??= startup();
            m_Setter(DOTween.Evaluate(ease, duration > 0 ? Math.Min(to / duration, 1) : 1));
        }

        internal override void Rewind()
        {
            m_Setter?.Invoke(0);
        }

        internal override bool TargetGone() => target == null;
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween, TweenCallback callback)> m_Items = new List<(float, Tween, TweenCallback)>();

        internal void Add(Tween tween, TweenCallback callback, float length)
        {
            if (killed)
                return;
            m_Items.Add((duration, tween, callback));
            duration += length;
        }

        internal override void Run(float from, float to, bool includeFrom)
        {
            for (int i = 0; i < m_Items.Count && !killed; i++)
            {
                var (at, tween, callback) = m_Items[i];
                bool reached = at > from || (includeFrom && at == from);
                if (tween == null)
                {
                    if (callback != null && reached && at <= to)
                        callback();
                }
                else if (to >= at && (from < at + tween.duration || (includeFrom && from <= at + tween.duration)))
                {
                    tween.Run(Math.Max(from - at, 0), Math.Min(to - at, tween.duration), reached);
                }
            }
        }

        internal override void Rewind()
        {
            for (int i = m_Items.Count - 1; i >= 0; i--)
                m_Items[i].tween?.Rewind();
        }

        internal override bool TargetGone() => m_Items.Exists(o => o.tween != null && o.tween.TargetGone());

        internal override void DoKill()
        {
            base.DoKill();
            m_Items.ForEach(o => o.tween?.DoKill());
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>
    /// Adds nothing to Tweener, unlike DOTween's TweenerCore, which exposes startValue, endValue,
    /// getter, setter and plugOptions.
    /// </summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener
    {
    }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>
    /// Empty, unlike DOTween's VectorOptions, which carries axisConstraint and snapping.
    /// </summary>
    public struct VectorOptions
    {
    }

    /// <summary>
    /// Empty, unlike DOTween's ColorOptions, which carries alphaOnly.
    /// </summary>
    public struct ColorOptions
    {
    }
}
