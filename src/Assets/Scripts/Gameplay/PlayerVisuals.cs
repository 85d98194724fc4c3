using DG.Tweening;
using UnityEngine;

public class PlayerVisuals : MonoBehaviour {
  SpriteRenderer sr;

  public void Init(Player _player) {
    sr = GetComponentInChildren<SpriteRenderer>();
  }

  public void Dmg() {
    sr.color = Color.red;
    sr.DOColor(Color.white, 0.2f);
  }
}
