// Stand-in for DOTween (DG.Tweening), which no registry here serves: a small working replacement with the
// calls that the game makes. A tween moves its value to the end over that many seconds of game time, frame
// by frame on the engine stand-in's player loop, then runs its OnComplete callback.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tweener
    {
        internal UnityEngine.Object target;
        internal Action<float> apply;
        internal float duration, elapsed;
        TweenCallback onComplete;

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>False once the tween has ended or its target is gone.</summary>
        internal bool Tick(float deltaTime)
        {
            if (target == null)
                return false;
            elapsed += deltaTime;
            apply(duration > 0 ? Mathf.Clamp(elapsed / duration, 0, 1) : 1);
            if (elapsed < duration)
                return true;
            onComplete?.Invoke();
            return false;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            float from = target.color.a;
            return TweenRunner.Add(target, duration, t =>
            {
                var color = target.color;
                color.a = Mathf.Lerp(from, endValue, t);
                target.color = color;
            });
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            var from = target.localRotation;
            var to = Quaternion.Euler(endValue);
            return TweenRunner.Add(target, duration, t => target.localRotation = Quaternion.Lerp(from, to, t));
        }
    }

    /// <summary>Ticks the running tweens each frame; made on first use and kept across scene loads.</summary>
    class TweenRunner : MonoBehaviour
    {
        static TweenRunner instance;
        readonly List<Tweener> tweens = new List<Tweener>();

        internal static Tweener Add(UnityEngine.Object target, float duration, Action<float> apply)
        {
            if (instance == null)
            {
                instance = new GameObject("[DOTween]").AddComponent<TweenRunner>();
                DontDestroyOnLoad(instance);
            }
            var tween = new Tweener { target = target, duration = duration, apply = apply };
            instance.tweens.Add(tween);
            return tween;
        }

        void Update()
        {
            foreach (var tween in tweens.ToArray())
                if (!tween.Tick(Time.deltaTime))
                    tweens.Remove(tween);
        }
    }
}
