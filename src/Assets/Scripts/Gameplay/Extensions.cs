using System;
using DG.Tweening;
using UnityEngine;

public static class Extensions {
  public static Tween DOAfter(this MonoBehaviour mb, Action action, float delay) => DOVirtual.DelayedCall(delay, action.Invoke);

  /// <summary>
  /// done runs only when the fade finishes, not when it starts.
  /// </summary>
  public static void Group(this CanvasGroup group, bool show, float time, Action done = null) =>
    group.DOFade(show ? 1 : 0, time).onComplete += () => done?.Invoke();

  /// <summary>
  /// Drops z, so a position of (1, 2, -10) gives (1, 2).
  /// </summary>
  public static Vector2 Pos(this Transform t) => t.position;
}
