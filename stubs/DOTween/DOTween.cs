// Stand-in for DOTween (DG.Tweening): a plain replacement of the tween calls the scripts make,
// linear, driven each frame by a hidden behaviour; it is not DOTween.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal TweenCallback onComplete;
        readonly float m_duration;
        readonly Action<float> m_apply;
        float m_elapsed;

        internal Tween(float duration, Action<float> apply)
        {
            m_duration = duration;
            m_apply = apply;
            TweenRunner.Add(this);
        }

        /// <summary>Stops the tween where it is; OnComplete does not run.</summary>
        public void Kill()
        {
            TweenRunner.tweens.Remove(this);
        }

        internal bool Advance(float deltaTime)
        {
            m_elapsed += deltaTime;
            float t = m_duration > 0f ? Math.Min(m_elapsed / m_duration, 1f) : 1f;
            m_apply(t);
            if (t < 1f)
                return false;
            if (onComplete != null)
                onComplete();
            return true;
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(float duration, Action<float> apply) : base(duration, apply)
        {
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Tweens "_Color" linearly from its value now to endValue.</summary>
        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            Color from = target.color;
            return new Tweener(duration, t => target.color = new Color(
                from.r + (endValue.r - from.r) * t, from.g + (endValue.g - from.g) * t,
                from.b + (endValue.b - from.b) * t, from.a + (endValue.a - from.a) * t));
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            Color to = target.color;
            to.a = endValue;
            return target.DOColor(to, duration);
        }
    }

    /// <summary>The hidden behaviour that advances every running tween each frame.</summary>
    class TweenRunner : MonoBehaviour
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static TweenRunner s_runner;

        internal static void Add(Tween tween)
        {
            if (!s_runner)
                s_runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            tweens.Add(tween);
        }

        void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tweens.Contains(tween) && tween.Advance(Time.deltaTime))
                    tweens.Remove(tween);
            }
        }
    }
}
