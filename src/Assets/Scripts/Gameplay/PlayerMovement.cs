using UnityEngine;

public class PlayerMovement : MonoBehaviour {
  public bool spawnWithAnim, rolling, dead, inVoid;
  Rigidbody2D rb;
  bool frozen;

  /// <summary>
  /// Must run before Spawn or Knock, which both use rb.
  /// </summary>
  public void Init(Player _player) {
    rb = GetComponent<Rigidbody2D>();
  }

  public void Spawn(Vector2 pos) {
    rb.position = pos;
    dead = false;
  }

  public void Knock(Vector2 dir, float strength) {
    // Moves the body directly; while frozen, the knock is dropped.
    if (!frozen) rb.position += dir * strength;
  }

  public void Freeze(bool freeze) => frozen = freeze;
}
