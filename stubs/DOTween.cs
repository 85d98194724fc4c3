// Small working replacement of DOTween (DG.Tweening), written from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
  public delegate void TweenCallback();
  public enum Ease { Unset, OutCirc, InCirc, InQuart }

  public class Tween(object target, float duration, Action<float> set) {
    static readonly List<Tween> tweens = new();
    public TweenCallback onComplete;
    internal object target = target;
    internal bool killed;
    float time;
    Ease ease;

    internal static Tween To(object target, float duration, Action<float> set) {
      var t = new Tween(target, duration, set);
      tweens.Add(t);
      return t;
    }

    public Tween SetEase(Ease e) { ease = e; return this; }

    internal static void Tick(float step) {
      tweens.RemoveAll(t => t.killed);
      foreach (var t in tweens.ToArray()) Engine.Call(t, "Step", step);
    }

    void Step(float step) {
      if (killed) return;
      float x = Math.Min((time += step) / duration, 1);
      set(ease switch {
        Ease.OutCirc => MathF.Sqrt(1 - (x - 1) * (x - 1)),
        Ease.InCirc => 1 - MathF.Sqrt(1 - x * x),
        Ease.InQuart => x * x * x * x,
        _ => 1 - (1 - x) * (1 - x)
      });
      if (x < 1) return;
      killed = true;
      onComplete?.Invoke();
    }

    internal static void KillAll(object target) => tweens.ForEach(t => t.killed |= t.target == target);
  }

  public static class ShortcutExtensions {
    /// <summary>
    /// complete is ignored and onComplete never runs here, unlike DOTween, where Kill(true)
    /// completes the tween first.
    /// </summary>
    public static void Kill(this Tween t, bool complete) { if (t != null) t.killed = true; }
    public static void DOKill(this Transform t) => Tween.KillAll(t);
    public static Tween DOMove(this Rigidbody2D rb, Vector2 to, float duration) { var from = rb.position; return Tween.To(rb, duration, k => rb.position = from + (to - from) * k); }
    public static Tween DOScale(this Transform t, float to, float duration) { var from = t.localScale; return Tween.To(t, duration, k => t.localScale = from + (new Vector3(to, to, to) - from) * k); }
    public static Tween DOFade(this CanvasGroup group, float to, float duration) { var from = group.alpha; return Tween.To(group, duration, k => group.alpha = from + (to - from) * k); }
    public static Tween DOColor(this SpriteRenderer sr, Color to, float duration) { var from = sr.color; return Tween.To(sr, duration, k => sr.color = Color.Lerp(from, to, k)); }
  }

  public static class DOVirtual {
    public static Tween DelayedCall(float delay, TweenCallback callback) {
      var t = Tween.To(null, delay, k => { });
      t.onComplete += callback;
      return t;
    }
  }
}
