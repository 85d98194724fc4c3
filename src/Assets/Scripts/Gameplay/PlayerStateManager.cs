using UnityEngine;

public class PlayerStateManager : MonoBehaviour {
  public bool swimming;

  /// <summary>
  /// Does nothing; swimming is set from outside.
  /// </summary>
  public void Init(Player _player) { }
}
