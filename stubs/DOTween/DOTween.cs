// Stand-in for DOTween (DG.Tweening): tweens and sequences that take their start value when they
// first play and advance each frame of the player loop. Only the members the game calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float position, duration;
        internal bool playing = true, backwards, autoKill = true;
        internal object target;

        internal abstract void Goto(float time, bool callbacks);

        internal void Advance(float deltaTime)
        {
            Goto(position + (backwards ? -deltaTime : deltaTime), true);
            if (backwards ? position <= 0 : position >= duration)
            {
                playing = false;
                if (autoKill && !backwards) DOTween.active.Remove(this);
            }
        }

        /// <summary>
        /// includeDelay is ignored because this stub has no delays at all. DOTween, by contrast,
        /// waits out a tween's delay again when the argument is true.
        /// </summary>
        public void Restart(bool includeDelay) { Goto(0, false); backwards = false; playing = true; }
        public void Rewind(bool includeDelay) { Goto(0, false); playing = false; }
        public void PlayForward() { backwards = false; playing = true; }
        public void PlayBackwards() { backwards = true; playing = true; }

        public void Complete()
        {
            Goto(duration, true);
            playing = false;
            if (autoKill) DOTween.active.Remove(this);
        }
    }

    public class Tweener : Tween
    {
        readonly Func<float> getter;
        readonly Action<float> setter;
        readonly float end;
        float start;
        internal bool begun;

        internal Tweener(object target, Func<float> getter, Action<float> setter, float end, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            DOTween.Add(this);
        }

        internal override void Goto(float time, bool callbacks)
        {
            if (!begun) { begun = true; start = getter(); }
            position = Math.Clamp(time, 0, duration);
            // Progress is linear, while DOTween's default ease is OutQuad, so values between start
            // and end differ from the real library.
            setter(start + (end - start) * (duration > 0 ? position / duration : 1));
        }
    }

    public class Sequence : Tween
    {
        readonly List<(float at, Tweener tween, TweenCallback callback)> items = new List<(float, Tweener, TweenCallback)>();

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.active.Remove(t);
            // Only Tweeners can be inserted, and a nested Sequence fails this cast. DOTween
            // accepts sequences inside sequences.
            items.Add((atPosition, (Tweener)t, null));
            duration = Math.Max(duration, atPosition + t.duration);
            return this;
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            items.Add((atPosition, null, callback));
            duration = Math.Max(duration, atPosition);
            return this;
        }

        // Moving forward, a tween starts when the playhead reaches it and a callback fires when
        // the playhead passes it; moving back, started tweens return towards their start.
        internal override void Goto(float time, bool callbacks)
        {
            float from = position;
            position = Math.Clamp(time, 0, duration);
            bool forward = position >= from;
            foreach (var (at, tween, callback) in forward ? items : Enumerable.Reverse(items))
            {
                if (tween != null && (tween.begun || forward && position >= at)) tween.Goto(position - at, callbacks);
                if (callback != null && callbacks && forward && from < at && at <= position) callback();
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();
        static DOTweenComponent component;

        internal static void Add(Tween t)
        {
            if (component == null)
            {
                active.Clear();
                var go = new GameObject("[DOTween]") { hideFlags = HideFlags.HideInHierarchy };
                component = go.AddComponent<DOTweenComponent>();
            }
            active.Add(t);
        }

        public static Sequence Sequence()
        {
            var s = new Sequence();
            Add(s);
            return s;
        }

        public static void Play(object target)
        {
            foreach (var t in active.Where(t => t.target == target).ToList()) t.PlayForward();
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            foreach (var t in DOTween.active.ToList()) if (t.playing) t.Advance(Time.deltaTime);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            new Tweener(target, () => target.position.y, y => { var p = target.position; p.y = y; target.position = p; }, endValue, duration);

        public static Tweener DOFade(this Image target, float endValue, float duration) =>
            new Tweener(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration);
    }
}
