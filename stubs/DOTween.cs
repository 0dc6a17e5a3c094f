// Stand-in for the DOTween tweening library: tweens run on the engine's frames in game time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
    /// <summary>
    /// Reads its start value on its first update, moves to the end over its duration, sets the end
    /// exactly, then calls back. A tween on a destroyed object stops, as does a killed one.
    /// </summary>
    public class Tweener {
        internal UnityEngine.Object target;
        readonly float duration;
        readonly Action begin;
        readonly Action<float> apply;
        Action complete;
        float elapsed = -1;

        internal Tweener(UnityEngine.Object target, float duration, Action begin, Action<float> apply) {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
            Engine.tweens.Add(this);
        }

        public Tweener OnComplete(Action action) {
            complete = action;
            return this;
        }

        public Tweener SetTarget(UnityEngine.Object target) {
            this.target = target;
            return this;
        }

        /// <summary>
        /// Stops the tween; one that completes first sets its end value and calls back.
        /// </summary>
        internal void Kill(bool complete) {
            Engine.tweens.Remove(this);
            if (complete) {
                apply(1);
                this.complete?.Invoke();
            }
        }

        internal void Update(float deltaTime) {
            if (!Engine.tweens.Contains(this)) {
                return;
            }
            if (target is object && target == null) {
                Engine.tweens.Remove(this);
                return;
            }
            if (elapsed < 0) {
                elapsed = 0;
                begin();
            }
            elapsed += deltaTime;
            // Progress here is linear in time, while DOTween eases tweens with OutQuad by default.
            apply(elapsed < duration ? elapsed / duration : 1);
            if (elapsed >= duration) {
                Engine.tweens.Remove(this);
                complete?.Invoke();
            }
        }
    }

    public static class DOTween {
        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration) =>
            To(null, getter, setter, duration, (a, t) => t < 1 ? a + (endValue - a) * t : endValue);

        public static Tweener To(Func<Vector2> getter, Action<Vector2> setter, Vector2 endValue, float duration) =>
            To(null, getter, setter, duration, (a, t) => t < 1 ? a + (endValue - a) * t : endValue);

        /// <summary>
        /// Sets the value that at(start, progress) gives, progress going from 0 to 1.
        /// </summary>
        internal static Tweener To<T>(UnityEngine.Object target, Func<T> getter, Action<T> setter, float duration, Func<T, float, T> at) {
            T start = default;
            return new Tweener(target, duration, () => start = getter(), t => setter(at(start, t)));
        }
    }

    public static class ShortcutExtensions {
        public static int DOKill(this Component target, bool complete = false) {
            List<Tweener> killed = Engine.tweens.FindAll(t => ReferenceEquals(t.target, target));
            killed.ForEach(t => t.Kill(complete));
            return killed.Count;
        }

        public static Tweener DOScale(this Transform transform, float endValue, float duration) =>
            Move(transform, () => transform.localScale, v => transform.localScale = v, Vector3.one * endValue, duration);

        public static Tweener DOMove(this Transform transform, Vector3 endValue, float duration) =>
            Move(transform, () => transform.position, v => transform.position = v, endValue, duration);

        public static Tweener DOLocalRotateQuaternion(this Transform transform, Quaternion endValue, float duration) =>
            DOTween.To(transform, () => transform.localRotation, v => transform.localRotation = v, duration, (a, t) => t < 1
                ? new Quaternion(a.x + (endValue.x - a.x) * t, a.y + (endValue.y - a.y) * t, a.z + (endValue.z - a.z) * t, a.w + (endValue.w - a.w) * t)
                : endValue);

        /// <summary>
        /// Swings the scale about its start, dying away, and ends where it began.
        /// </summary>
        public static Tweener DOPunchScale(this Transform transform, Vector3 punch, float duration, int vibrato, float elasticity) =>
            DOTween.To(transform, () => transform.localScale, v => transform.localScale = v, duration,
                (a, t) => t < 1 ? a + punch * ((float)Math.Sin(t * vibrato * Math.PI) * (1 - t)) : a);

        public static Tweener DOShakePosition(this Transform transform, float duration, float strength) =>
            DOTween.To(transform, () => transform.position, v => transform.position = v, duration,
                (a, t) => t < 1 ? a + new Vector3(UnityEngine.Random.Range(-strength, strength), UnityEngine.Random.Range(-strength, strength), 0) * (1 - t) : a);

        public static Tweener DOFade(this SpriteRenderer renderer, float endValue, float duration) =>
            Fade(renderer, () => renderer.color, c => renderer.color = c, endValue, duration);

        public static Tweener DOColor(this SpriteRenderer renderer, Color endValue, float duration) =>
            Paint(renderer, () => renderer.color, c => renderer.color = c, endValue, duration);

        public static Tweener DOFade(this Image image, float endValue, float duration) =>
            Fade(image, () => image.color, c => image.color = c, endValue, duration);

        public static Tweener DOColor(this Image image, Color endValue, float duration) =>
            Paint(image, () => image.color, c => image.color = c, endValue, duration);

        /// <summary>
        /// Here this is plain DOColor, so two color tweens on one image overwrite each other
        /// instead of adding up as DOTween's blendable tweens do.
        /// </summary>
        public static Tweener DOBlendableColor(this Image image, Color endValue, float duration) => image.DOColor(endValue, duration);

        static Tweener Move(Transform transform, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) =>
            DOTween.To(transform, getter, setter, duration, (a, t) => t < 1 ? a + (endValue - a) * t : endValue);

        static Tweener Fade(UnityEngine.Object target, Func<Color> getter, Action<Color> setter, float endValue, float duration) =>
            DOTween.To(target, getter, setter, duration, (a, t) => new Color(a.r, a.g, a.b, t < 1 ? a.a + (endValue - a.a) * t : endValue));

        static Tweener Paint(UnityEngine.Object target, Func<Color> getter, Action<Color> setter, Color endValue, float duration) =>
            DOTween.To(target, getter, setter, duration, (a, t) => t < 1
                ? new Color(a.r + (endValue.r - a.r) * t, a.g + (endValue.g - a.g) * t, a.b + (endValue.b - a.b) * t, a.a + (endValue.a - a.a) * t)
                : endValue);
    }
}
