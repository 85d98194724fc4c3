/*
 * Holds the data a hit carries and a trigger that applies it. When a Player enters, Damager copies
 * its DamageInfo, points dir from this object toward the player, and hands the copy to the
 * player's health.
 */
using UnityEngine;

[System.Serializable]
public class DamageInfo {
  public int damage;
  [DisplayWithoutEdit, Header("Knock")] public Vector2 dir;
  [Header("Mods")]
  public bool freeze;
  public bool burn;
  public float knockStrength = 1.4f;

  public DamageInfo(DamageInfo d) {
    damage = d.damage;
    dir = d.dir;
    knockStrength = d.knockStrength;
    freeze = d.freeze;
    burn = d.burn;
  }

  public DamageInfo() {}
}
[System.Serializable]
public class EntityData {
  public int Health = 200;
  public int Balance = 100;
  public int Defence = 25;
}

public class Damager : MonoBehaviour {
  public DamageInfo info;

  private void OnTriggerEnter2D(Collider2D collision) {
    if (collision.TryGetComponent<Player>(out Player player)) {
      // The copy leaves the shared inspector info untouched while dir is set for each hit.
      var dmg = new DamageInfo(info);
      dmg.dir = (player.transform.Pos() - transform.Pos()).normalized;
      player.Health.Damage(dmg);
    }
  }
}
