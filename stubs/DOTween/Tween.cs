// Stand-in for DOTween's tweens (Demigiant DOTween, not served on NuGet; DG.Tweening): a small working
// replacement. A tween takes its start value on its first frame step, then on every step (the engine
// host's Updating) moves its value toward the end by Time.deltaTime, or Time.unscaledDeltaTime after
// SetUpdate(true), eased (out-quad unless SetEase says otherwise). At the end it sets the end value,
// runs OnComplete, then OnKill. Kill() runs only OnKill, or completes first when asked. As DOTween's
// safe mode does, a tween whose target object is destroyed, or whose setter throws, is killed, and an
// exception in a callback is logged.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease
    {
        InSine = 1
    }

    public abstract class Tween
    {
        private readonly float _duration;
        private readonly UnityEngine.Object _target;
        private double _elapsed;
        private bool _started;
        private bool _completed;

        internal bool Alive = true;
        internal bool IsIndependentUpdate;
        internal Ease? EaseType;
        internal TweenCallback OnCompleteCallback;
        internal TweenCallback OnKillCallback;

        internal Tween(float p_duration, UnityEngine.Object p_target)
        {
            _duration = p_duration;
            _target = p_target;
            TweenRunner.Add(this);
        }

        /// <summary>Reads the start value from the getter.</summary>
        internal abstract void Begin();

        /// <summary>Sets the value at an eased fraction; 1 sets the end value exactly.</summary>
        internal abstract void Apply(float p_fraction);

        /// <summary>One frame step.</summary>
        internal void Advance()
        {
            if (!Alive) return;
            if (!(_target is null) && _target == null)
            {
                Finish(false);
                return;
            }

            try
            {
                if (!_started)
                {
                    _started = true;
                    Begin();
                }

                _elapsed += IsIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
                if (_elapsed + 1e-6 >= _duration)
                {
                    Finish(true);
                    return;
                }

                Apply(Eased((float) (_elapsed / _duration)));
            }
            catch (Exception exception)
            {
                Debug.LogWarning($"DOTween stand-in: a tween's getter or setter threw, the tween is killed: {exception}");
                Finish(false);
            }
        }

        /// <summary>Completing sets the end value and runs OnComplete; either way the tween dies and runs OnKill once.</summary>
        internal void Finish(bool p_complete)
        {
            if (!Alive) return;
            if (p_complete && !_completed)
            {
                _completed = true;
                Apply(1f);
                Run(OnCompleteCallback);
                if (!Alive) return;
            }

            Alive = false;
            TweenRunner.Remove(this);
            Run(OnKillCallback);
        }

        private float Eased(float p_fraction)
        {
            switch (EaseType)
            {
                case Ease.InSine:
                    return 1f - (float) Math.Cos(p_fraction * Math.PI / 2.0);
                default:
                    return p_fraction * (2f - p_fraction);
            }
        }

        private static void Run(TweenCallback p_callback)
        {
            try
            {
                p_callback?.Invoke();
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener(float p_duration, UnityEngine.Object p_target) : base(p_duration, p_target)
        {
        }
    }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct, IPlugOptions
    {
        private readonly DOGetter<T1> _getter;
        private readonly DOSetter<T1> _setter;
        private readonly T2 _endValue;
        private readonly Func<T1, T2, float, T1> _interpolate;
        private T1 _startValue;

        /// <summary>The interpolation gets the start, the end and the eased fraction, and gives the end itself at 1.</summary>
        internal TweenerCore(DOGetter<T1> p_getter, DOSetter<T1> p_setter, T2 p_endValue, float p_duration,
            Func<T1, T2, float, T1> p_interpolate, UnityEngine.Object p_target)
            : base(p_duration, p_target)
        {
            _getter = p_getter;
            _setter = p_setter;
            _endValue = p_endValue;
            _interpolate = p_interpolate;
        }

        internal override void Begin() => _startValue = _getter();

        internal override void Apply(float p_fraction) => _setter(_interpolate(_startValue, _endValue, p_fraction));
    }

    /// <summary>Holds the live tweens and steps them on the engine host's Updating.</summary>
    internal static class TweenRunner
    {
        private static readonly List<Tween> s_live = new List<Tween>();

        static TweenRunner() => EngineHost.Updating += Step;

        internal static void Add(Tween p_tween) => s_live.Add(p_tween);

        internal static void Remove(Tween p_tween) => s_live.Remove(p_tween);

        /// <summary>Drops every tween without its callbacks, as quitting does.</summary>
        internal static void Clear() => s_live.Clear();

        /// <summary>Tweens made during the step start on the next one.</summary>
        private static void Step()
        {
            foreach (var tween in s_live.ToArray()) tween.Advance();
        }
    }
}
