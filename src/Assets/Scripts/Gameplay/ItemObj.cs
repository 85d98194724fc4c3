using UnityEngine;

public class ItemObj : ScriptableObject {
  /// <summary>
  /// Items match by reference, so two separate ItemObj never merge in a slot.
  /// </summary>
  public Sprite sprite;
}
