// Stand-in for DOTween (DG.Tweening), which NuGet does not serve: a small working tween engine,
// written from GameScript's calls. Tweens run on the engine's scaled time, which Engine.RunFrame
// hands to DOTween.Step each frame; each starts from the value its target has when it starts
// (after its delay), ends exactly on its end value and fires its callbacks in order.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
  public enum Ease { Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InExpo, OutExpo, InBack, OutBack, OutBounce, OutElastic }

  public enum LoopType { Restart, Yoyo }

  public enum RotateMode { Fast, LocalAxisAdd }

  public class Tween
  {
    internal object target;
    internal float duration, delay;
    internal int loops = 1;
    internal LoopType loopType;
    internal Ease ease = Ease.OutQuad;
    internal AnimationCurve easeCurve;
    internal bool isFrom, killed;
    internal Action onStart, onStepComplete, onComplete;
    // captures the start values when the tween starts and gives back what sets an eased position
    readonly Func<bool, Action<float>> setup;
    Action<float> apply;
    float elapsed;
    int completedLoops;
    bool started;

    internal Tween(object target, float duration, Func<bool, Action<float>> setup)
    {
      this.target = target;
      this.duration = duration;
      this.setup = setup;
      DOTween.tweens.Add(this);
    }

    // true once finished
    internal virtual bool Step(float dt)
    {
      if (!started)
      {
        delay -= dt;
        if (delay > 0) return false;
        dt = -delay;
        Begin();
        if (killed) return true;
      }
      elapsed += dt;
      while (elapsed >= duration)
      {
        elapsed = duration > 0 ? elapsed - duration : 0;
        Goto(1);
        completedLoops++;
        onStepComplete?.Invoke();
        if (loops >= 0 && completedLoops >= loops)
        {
          Finish();
          return true;
        }
        if (killed) return true;
        if (duration <= 0) return false;
      }
      Goto(elapsed / duration);
      return false;
    }

    void Begin()
    {
      started = true;
      apply = setup?.Invoke(isFrom);
      onStart?.Invoke();
    }

    // a position in the current loop, played backwards on the way back of a yoyo
    void Goto(float position)
    {
      if (loopType == LoopType.Yoyo && completedLoops % 2 == 1) position = 1 - position;
      apply?.Invoke(easeCurve != null ? easeCurve.Evaluate(position) : Easing.Evaluate(ease, position));
    }

    internal void Finish()
    {
      killed = true;
      onComplete?.Invoke();
    }

    // puts the tween at its end and fires OnComplete; one that loops for ever is only stopped
    internal virtual void Complete()
    {
      if (loops < 0) return;
      if (!started) Begin();
      completedLoops = loops - 1;
      Goto(1);
      Finish();
    }
  }

  public class Tweener : Tween
  {
    internal Tweener(object target, float duration, Func<bool, Action<float>> setup) : base(target, duration, setup) { }
  }

  public class Sequence : Tween
  {
    internal readonly List<object> items = new List<object>();

    internal Sequence() : base(null, 0, null) { }

    /// <summary>
    /// A sequence's own SetDelay, SetLoops, ease and OnStart have no effect in this stub, unlike
    /// DOTween, where a sequence delays, loops and starts like any tween; here it only plays its
    /// items once, in order.
    /// </summary>
    internal override bool Step(float dt)
    {
      while (items.Count > 0)
      {
        if (items[0] is Action callback) callback();
        else if (!((Tween)items[0]).Step(dt)) return false;
        items.RemoveAt(0);
        if (killed) return true;
      }
      Finish();
      return true;
    }
  }

  public static class DOTween
  {
    internal static readonly List<Tween> tweens = new List<Tween>();

    public static Tweener To(Action<float> setter, float startValue, float endValue, float duration) =>
      new Tweener(null, duration, from => Shortcuts.Setter(setter, from ? endValue : startValue, from ? startValue : endValue, Shortcuts.Lerp));

    public static Sequence Sequence() => new Sequence();

    /// <summary>
    /// Does nothing in this stub; DOTween uses these numbers to size its tween pools.
    /// </summary>
    public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity) { }

    public static int Kill(object target, bool complete = false)
    {
      List<Tween> found = tweens.FindAll(t => !t.killed && t.target != null && t.target.Equals(target));
      foreach (Tween t in found)
      {
        if (complete && !t.killed) t.Complete();
        t.killed = true;
      }
      return found.Count;
    }

    /// <summary>
    /// Takes no complete flag and returns nothing in this stub, unlike DOTween, whose KillAll
    /// returns how many tweens it killed.
    /// </summary>
    public static void KillAll() { tweens.Clear(); }

    public static bool IsTweening(object target) => tweens.Exists(t => !t.killed && t.target != null && t.target.Equals(target));

    // the engine's frame: every running tween moves on by the scaled time; ones started now wait for the next frame
    internal static void Step(float dt)
    {
      foreach (Tween t in tweens.ToArray())
        if (!t.killed && t.Step(dt)) t.killed = true;
      tweens.RemoveAll(t => t.killed);
    }
  }

  public static class DOVirtual
  {
    /// <summary>
    /// The delay runs on the same time as every tween here; DOTween's DelayedCall ignores time
    /// scale unless told otherwise.
    /// </summary>
    public static Tween DelayedCall(float delay, Action callback) => new Tween(null, delay, null) { onComplete = callback };
  }

  public static class TweenSettingsExtensions
  {
    public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.easeCurve = null; return t; }
    public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween { t.easeCurve = curve; return t; }
    public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
    public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
    public static T OnStart<T>(this T t, Action action) where T : Tween { t.onStart = action; return t; }
    public static T OnStepComplete<T>(this T t, Action action) where T : Tween { t.onStepComplete = action; return t; }
    public static T OnComplete<T>(this T t, Action action) where T : Tween { t.onComplete = action; return t; }
    public static Tweener From(this Tweener t) { t.isFrom = true; return t; }

    public static Sequence Append(this Sequence s, Tween t)
    {
      DOTween.tweens.Remove(t);
      s.items.Add(t);
      return s;
    }

    public static Sequence AppendCallback(this Sequence s, Action callback)
    {
      s.items.Add(callback);
      return s;
    }
  }

  // the usual easing formulas, 0 at the start and exactly 1 at the end
  static class Easing
  {
    const float c1 = 1.70158f, c3 = c1 + 1, c4 = 2 * MathF.PI / 3;

    public static float Evaluate(Ease ease, float t)
    {
      if (t <= 0) return 0;
      if (t >= 1) return 1;
      switch (ease)
      {
        case Ease.InSine: return 1 - MathF.Cos(t * MathF.PI / 2);
        case Ease.OutSine: return MathF.Sin(t * MathF.PI / 2);
        case Ease.InOutSine: return -(MathF.Cos(MathF.PI * t) - 1) / 2;
        case Ease.InQuad: return t * t;
        case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
        case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - MathF.Pow(-2 * t + 2, 2) / 2;
        case Ease.InCubic: return t * t * t;
        case Ease.OutCubic: return 1 - MathF.Pow(1 - t, 3);
        case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - MathF.Pow(-2 * t + 2, 3) / 2;
        case Ease.InExpo: return MathF.Pow(2, 10 * t - 10);
        case Ease.OutExpo: return 1 - MathF.Pow(2, -10 * t);
        case Ease.InBack: return c3 * t * t * t - c1 * t * t;
        case Ease.OutBack: return 1 + c3 * MathF.Pow(t - 1, 3) + c1 * MathF.Pow(t - 1, 2);
        case Ease.OutElastic: return MathF.Pow(2, -10 * t) * MathF.Sin((t * 10 - 0.75f) * c4) + 1;
        case Ease.OutBounce:
          const float n1 = 7.5625f, d1 = 2.75f;
          if (t < 1 / d1) return n1 * t * t;
          if (t < 2 / d1) return n1 * (t -= 1.5f / d1) * t + 0.75f;
          if (t < 2.5f / d1) return n1 * (t -= 2.25f / d1) * t + 0.9375f;
          return n1 * (t -= 2.625f / d1) * t + 0.984375f;
        default: return t;
      }
    }
  }
}
