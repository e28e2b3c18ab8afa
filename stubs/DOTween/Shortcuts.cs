// Stand-in for DOTween (DG.Tweening): the shortcuts GameScript calls. A tween's target is the
// object it was called on.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
  public static class Shortcuts
  {
    // a tween of one value from what get gives when it starts to end (the other way round with From)
    static Tweener Make<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp) =>
      new Tweener(target, duration, from => from ? Setter(set, end, get(), lerp) : Setter(set, get(), end, lerp));

    internal static Action<float> Setter<T>(Action<T> set, T a, T b, Func<T, T, float, T> lerp) => k => set(k == 1 ? b : lerp(a, b, k));
    internal static float Lerp(float a, float b, float k) => a + (b - a) * k;
    static Vector3 Lerp(Vector3 a, Vector3 b, float k) => a + (b - a) * k;
    static Color Lerp(Color a, Color b, float k) => a + (b - a) * k;

    static Tweener Axis(Transform t, int axis, float end, float duration, bool local, bool scale)
    {
      Func<Vector3> get = () => scale ? t.localScale : local ? t.localPosition : t.position;
      Action<Vector3> set = v => { if (scale) t.localScale = v; else if (local) t.localPosition = v; else t.position = v; };
      return Make(t, () => Component(get(), axis), f => set(With(get(), axis, f)), end, duration, Lerp);
    }

    static float Component(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

    static Vector3 With(Vector3 v, int axis, float f)
    {
      if (axis == 0) v.x = f; else if (axis == 1) v.y = f; else v.z = f;
      return v;
    }

    public static Tweener DOScale(this Transform t, Vector3 end, float duration) => Make(t, () => t.localScale, v => t.localScale = v, end, duration, Lerp);
    public static Tweener DOScale(this Transform t, float end, float duration) => t.DOScale(Vector3.one * end, duration);
    public static Tweener DOScaleX(this Transform t, float end, float duration) => Axis(t, 0, end, duration, true, true);
    public static Tweener DOScaleY(this Transform t, float end, float duration) => Axis(t, 1, end, duration, true, true);
    public static Tweener DOMove(this Transform t, Vector3 end, float duration) => Make(t, () => t.position, v => t.position = v, end, duration, Lerp);
    public static Tweener DOMoveX(this Transform t, float end, float duration) => Axis(t, 0, end, duration, false, false);
    public static Tweener DOMoveY(this Transform t, float end, float duration) => Axis(t, 1, end, duration, false, false);
    public static Tweener DOMoveZ(this Transform t, float end, float duration) => Axis(t, 2, end, duration, false, false);
    public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration) => Make(t, () => t.localPosition, v => t.localPosition = v, end, duration, Lerp);
    public static Tweener DOLocalMoveX(this Transform t, float end, float duration) => Axis(t, 0, end, duration, true, false);
    public static Tweener DOLocalMoveY(this Transform t, float end, float duration) => Axis(t, 1, end, duration, true, false);

    // Fast: to the given world angles the shortest way round; LocalAxisAdd: adds them to the local rotation
    public static Tweener DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
    {
      if (mode == RotateMode.LocalAxisAdd)
      {
        return new Tweener(t, duration, from =>
        {
          Quaternion start = t.localRotation;
          return k => t.localRotation = start * Quaternion.Euler(end * (from ? 1 - k : k));
        });
      }
      return Make(t, () => t.rotation.eulerAngles, v => t.rotation = Quaternion.Euler(v), end, duration, (a, b, k) =>
        a + new Vector3(Turn(a.x, b.x), Turn(a.y, b.y), Turn(a.z, b.z)) * k);
    }

    static float Turn(float from, float to) => ((to - from) % 360 + 540) % 360 - 180;

    // shakes the local position away from where it is, fading out, and back to it
    public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
    {
      // elasticity is never used in this stub, unlike DOTween, where it sets how far the punch
      // overshoots on its way back.
      return new Tweener(t, duration, from =>
      {
        Vector3 start = t.localPosition;
        return k => t.localPosition = start + punch * ((1 - k) * MathF.Sin(k * vibrato * MathF.PI));
      }).SetEase(Ease.Linear);
    }

    public static Tweener DOAnchorPosX(this RectTransform t, float end, float duration) =>
      Make(t, () => t.anchoredPosition.x, f => t.anchoredPosition = new Vector2(f, t.anchoredPosition.y), end, duration, Lerp);

    public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration) =>
      Make(t, () => t.anchoredPosition.y, f => t.anchoredPosition = new Vector2(t.anchoredPosition.x, f), end, duration, Lerp);

    public static Tweener DOColor(this Material m, Color end, float duration) => Make(m, () => m.color, c => m.color = c, end, duration, Lerp);
    public static Tweener DOColor(this Graphic g, Color end, float duration) => Make(g, () => g.color, c => g.color = c, end, duration, Lerp);
    public static Tweener DOFade(this Graphic g, float end, float duration) => Make(g, () => g.color.a, a => g.color = new Color(g.color.r, g.color.g, g.color.b, a), end, duration, Lerp);
    public static Tweener DOFade(this SpriteRenderer s, float end, float duration) => Make(s, () => s.color.a, a => s.color = new Color(s.color.r, s.color.g, s.color.b, a), end, duration, Lerp);
  }
}
