// Working replacement of DOTween (namespace DG.Tweening), written from the game's calls: each DO…
// call returns a tween that starts on the next tween update, takes its start value then, and moves
// the value to the end over its duration with its ease and loops, then calls onComplete. Tweens
// advance once a frame from a MonoBehaviour the replacement makes for itself.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InQuad, OutQuad, OutBack, InOutBack }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd }

    public class Tween
    {
        internal readonly Object target;
        readonly float _duration;
        readonly Func<Action<float>> _start;
        Action<float> _apply;
        float _elapsed;
        Ease _ease = Ease.OutQuad;
        int _loops = 1;
        LoopType _loopType;
        internal bool killed;
        public TweenCallback onComplete;

        internal Tween(Object target, float duration, Func<Action<float>> start)
        {
            this.target = target;
            _duration = duration;
            _start = start;
        }

        public Tween SetEase(Ease ease) { _ease = ease; return this; }

        /// <summary>loops -1 repeats forever; Yoyo plays every other loop backwards.</summary>
        public Tween SetLoops(int loops, LoopType loopType = LoopType.Restart) { _loops = loops; _loopType = loopType; return this; }

        /// <summary>Moves the tween on by dt; true once its last loop has ended.</summary>
        internal bool Advance(float dt)
        {
            if (_apply == null) _apply = _start();
            _elapsed += dt;
            int loop = _duration > 0 ? (int)(_elapsed / _duration) : int.MaxValue;
            if (_loops >= 0 && loop >= _loops)
            {
                _apply(_loopType == LoopType.Yoyo && _loops % 2 == 0 ? 0 : 1);
                return true;
            }
            float t = (_elapsed - loop * _duration) / _duration;
            _apply(Eased(_loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - t : t));
            return false;
        }

        float Eased(float t)
        {
            const float s = 1.70158f, s2 = s * 1.525f;
            switch (_ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2 - t);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                case Ease.InOutBack:
                    t *= 2;
                    if (t < 1) return 0.5f * t * t * ((s2 + 1) * t - s2);
                    t -= 2;
                    return 0.5f * (t * t * ((s2 + 1) * t + s2) + 2);
                default: return t;
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> _tweens = new List<Tween>();
        static TweenRunner _runner;

        internal static Tween Add(Tween tween)
        {
            if (_runner == null)
            {
                _tweens.Clear();
                var go = new GameObject("[DOTween]");
                _runner = go.AddComponent<TweenRunner>();
                Object.DontDestroyOnLoad(go);
            }
            _tweens.Add(tween);
            return tween;
        }

        internal static void Update(float dt)
        {
            foreach (Tween t in _tweens.ToArray())
            {
                if (t.killed) continue;
                if (t.target == null) { t.killed = true; continue; }
                if (!t.Advance(dt)) continue;
                t.killed = true;
                t.onComplete?.Invoke();
            }
            _tweens.RemoveAll(t => t.killed);
        }

        internal static int Kill(Object target)
        {
            int n = 0;
            foreach (Tween t in _tweens)
                if (!t.killed && t.target == (object)target) { t.killed = true; n++; }
            return n;
        }

        /// <summary>Kills every tween without completing it.</summary>
        public static void Clear(bool destroy = false)
        {
            foreach (Tween t in _tweens) t.killed = true;
        }
    }

    /// <summary>The replacement's own MonoBehaviour: advances every tween once a frame.</summary>
    internal sealed class TweenRunner : MonoBehaviour
    {
        void Update() => DOTween.Update(Time.deltaTime);
    }

    public static class ShortcutExtensions
    {
        static Tween To(Object target, float duration, Func<Action<float>> start) => DOTween.Add(new Tween(target, duration, start));

        static float Lerp(float a, float b, float p) => a + (b - a) * p;

        public static Tween DOMove(this Transform t, Vector3 end, float duration) =>
            To(t, duration, () => { Vector3 s = t.position; return p => t.position = Vector3.LerpUnclamped(s, end, p); });

        public static Tween DOMoveX(this Transform t, float end, float duration) =>
            To(t, duration, () => { float s = t.position.x; return p => { Vector3 v = t.position; v.x = Lerp(s, end, p); t.position = v; }; });

        public static Tween DOMoveY(this Transform t, float end, float duration) =>
            To(t, duration, () => { float s = t.position.y; return p => { Vector3 v = t.position; v.y = Lerp(s, end, p); t.position = v; }; });

        public static Tween DOLocalMove(this Transform t, Vector3 end, float duration) =>
            To(t, duration, () => { Vector3 s = t.localPosition; return p => t.localPosition = Vector3.LerpUnclamped(s, end, p); });

        public static Tween DOLocalMoveX(this Transform t, float end, float duration) =>
            To(t, duration, () => { float s = t.localPosition.x; return p => t.localPosition.x = Lerp(s, end, p); });

        public static Tween DOLocalMoveY(this Transform t, float end, float duration) =>
            To(t, duration, () => { float s = t.localPosition.y; return p => t.localPosition.y = Lerp(s, end, p); });

        public static Tween DOLocalMoveZ(this Transform t, float end, float duration) =>
            To(t, duration, () => { float s = t.localPosition.z; return p => t.localPosition.z = Lerp(s, end, p); });

        public static Tween DOScale(this Transform t, float end, float duration) => t.DOScale(new Vector3(end, end, end), duration);

        public static Tween DOScale(this Transform t, Vector3 end, float duration) =>
            To(t, duration, () => { Vector3 s = t.localScale; return p => t.localScale = Vector3.LerpUnclamped(s, end, p); });

        public static Tween DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(t, end, duration, mode, () => t.rotation, q => t.rotation = q);

        public static Tween DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(t, end, duration, mode, () => t.localRotation, q => t.localRotation = q);

        /// <summary>Fast takes the shortest way to end; FastBeyond360 runs the angles to end, past 360 too;
        /// WorldAxisAdd turns by end about the world axes.</summary>
        static Tween Rotate(Transform t, Vector3 end, float duration, RotateMode mode, Func<Quaternion> get, Action<Quaternion> set) =>
            To(t, duration, () =>
            {
                Quaternion s = get();
                Vector3 euler = s.eulerAngles;
                if (mode == RotateMode.FastBeyond360) return p => set(Quaternion.Euler(Vector3.LerpUnclamped(euler, end, p)));
                if (mode == RotateMode.WorldAxisAdd) return p => set(Quaternion.Euler(end * p) * s);
                Quaternion e = Quaternion.Euler(end);
                return p => set(Quaternion.SlerpUnclamped(s, e, p));
            });

        /// <summary>Swings the scale by punch, vibrato times, dying away to the start scale.</summary>
        public static Tween DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            To(t, duration, () => { Vector3 s = t.localScale; return p => t.localScale = s + punch * ((1 - p) * Mathf.Sin(p * vibrato * Mathf.PI)); });

        /// <summary>Shakes the scale at random by up to strength, dying away to the start scale.</summary>
        public static Tween DOShakeScale(this Transform t, float duration, float strength = 1, int vibrato = 10) =>
            To(t, duration, () =>
            {
                Vector3 s = t.localScale;
                return p => t.localScale = s + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0) * (strength * (1 - p));
            });

        public static Tween DOFade(this SpriteRenderer r, float end, float duration) =>
            To(r, duration, () => { float s = r.color.a; return p => r.color.a = Lerp(s, end, p); });

        public static Tween DOColor(this SpriteRenderer r, Color end, float duration) =>
            To(r, duration, () => { Color s = r.color; return p => r.color = Color.LerpUnclamped(s, end, p); });

        public static Tween DOFade(this Material m, float end, float duration) =>
            To(m, duration, () => { float s = m.color.a; return p => m.color.a = Lerp(s, end, p); });

        public static Tween DOFade(this Image i, float end, float duration) =>
            To(i, duration, () => { float s = i.color.a; return p => i.color.a = Lerp(s, end, p); });

        public static Tween DOFillAmount(this Image i, float end, float duration) =>
            To(i, duration, () => { float s = i.fillAmount; return p => i.fillAmount = Lerp(s, end, p); });

        /// <summary>Types end out letter by letter.</summary>
        public static Tween DOText(this Text t, string end, float duration) =>
            To(t, duration, () => p => t.text = end.Substring(0, Math.Clamp((int)Math.Round(end.Length * p), 0, end.Length)));

        public static Tween DOAnchorPosY(this RectTransform r, float end, float duration) =>
            To(r, duration, () => { float s = r.anchoredPosition.y; return p => r.anchoredPosition = new Vector2(r.anchoredPosition.x, Lerp(s, end, p)); });

        public static Tween DOOrthoSize(this Camera c, float end, float duration) =>
            To(c, duration, () => { float s = c.orthographicSize; return p => c.orthographicSize = Lerp(s, end, p); });

        /// <summary>Kills the target's tweens without completing them.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target);
    }
}
