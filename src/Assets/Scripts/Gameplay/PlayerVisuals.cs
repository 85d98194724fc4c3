using DG.Tweening;
using UnityEngine;

public class PlayerVisuals : MonoBehaviour {
  SpriteRenderer sr;

  public void Init(Player _player) {
    sr = GetComponentInChildren<SpriteRenderer>();
  }

  /// <summary>
  /// Turns red, then fades back to white over 0.2 seconds.
  /// </summary>
  public void Dmg() {
    sr.color = new Color(1, 0, 0);
    sr.DOColor(Color.white, 0.2f);
  }
}
