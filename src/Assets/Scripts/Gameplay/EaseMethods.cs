using UnityEngine;

public static class EaseMethods {
  /// <summary>
  /// Maps 0..1 onto 0..1, rising fast at first; 0.5 gives about 0.707.
  /// </summary>
  public static float OutSine(float x) => Mathf.Sin(x * Mathf.PI / 2);
}
