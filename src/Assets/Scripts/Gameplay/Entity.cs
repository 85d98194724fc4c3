using UnityEngine;

public class Entity : MonoBehaviour {
  /// <summary>
  /// Never looked up here, so it must be assigned before use.
  /// </summary>
  public SpriteRenderer sr;
}
