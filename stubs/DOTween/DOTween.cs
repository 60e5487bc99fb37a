// Stand-in for DOTween's entry points and chained settings (Demigiant DOTween, not served on NuGet;
// DG.Tweening): DOTween.To for Vector2, DOFade for a CanvasGroup, and the settings, Kill and IsActive
// extensions. The tweens themselves run in Tween.cs.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) =>
            new TweenerCore<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration,
                (p_from, p_to, p_fraction) => p_fraction >= 1f ? p_to : p_from + (p_to - p_from) * p_fraction, null);
    }

    public static class DOTweenModuleUI
    {
        /// <summary>Tweens the group's alpha; the tween dies with the group.</summary>
        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration) =>
            new TweenerCore<float, float, FloatOptions>(() => target.alpha, p_alpha => target.alpha = p_alpha, endValue, duration,
                (p_from, p_to, p_fraction) => p_fraction >= 1f ? p_to : p_from + (p_to - p_from) * p_fraction, target);
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>Replaces the completion callback.</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.OnCompleteCallback = action;
            return t;
        }

        /// <summary>Replaces the kill callback, which also runs after completion.</summary>
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.OnKillCallback = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.EaseType = ease;
            return t;
        }

        /// <summary>True: the tween counts unscaled time, so it runs while the time scale is 0.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.IsIndependentUpdate = isIndependentUpdate;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Runs OnKill only, or completes first (end value, OnComplete) when asked. Nothing for a dead or null tween.</summary>
        public static void Kill(this Tween t, bool complete = false) => t?.Finish(complete);

        /// <summary>True until the tween completes or is killed; false for null.</summary>
        public static bool IsActive(this Tween t) => t != null && t.Alive;
    }
}
