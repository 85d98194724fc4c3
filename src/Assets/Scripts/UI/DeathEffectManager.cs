using UnityEngine;

public class DeathEffectManager : MonoBehaviour {
  public static DeathEffectManager Instance { get; private set; }
  public Vector2 spawnPoint;

  private void Awake() => Instance = this;

  /// <summary>
  /// Fades in over 0.5 s and waits 1 s. Then it respawns and heals, and fades out over 0.5 s.
  /// </summary>
  public void Die() {
    var screen = GetComponent<CanvasGroup>();
    screen.Group(true, 0.5f, () => this.DOAfter(() => {
      Player.OnSpawn?.Invoke(spawnPoint);
      Player.Instance.Health.HealToFull();
      screen.Group(false, 0.5f);
    }, 1f));
  }
}
