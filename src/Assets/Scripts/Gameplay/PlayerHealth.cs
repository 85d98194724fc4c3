/*
 * Tracks the player's health and reacts to hits. Strength and Control levels from the Inventory
 * raise maximum health and the damage needed for knockback. Damage ignores hits while the player
 * is invulnerable or rolling; otherwise it may kill, knock back, freeze or burn the player and
 * refreshes the health bar.
 */
using DG.Tweening;
using UnityEngine;

public class PlayerHealth : MonoBehaviour {
  public int health;
  public EntityData entity;
  
  [Header("Effects")]
  public ParticleSystem burnParticles;
  public ParticleSystem freezeParticles;
  public SpriteRenderer freezeSprite;
  
  Player player;
  PlayerMovement movement;
  HealthBarScript hpBar;
  bool invis = false;
  [DisplayWithoutEdit] public int strength;
  [DisplayWithoutEdit] public float strengthMath;
  [Space, DisplayWithoutEdit] public int control;
  [DisplayWithoutEdit] public float controlMath;

  public void Init(Player _player) {
    player = _player;
    hpBar = HealthBarScript.Instance;
    movement = player.Movement;
    health = entity.Health;

    strength = Inventory.GetStat("Strength").Level;
    control = Inventory.GetStat("Control").Level;

    Inventory.UpdateStats += () => {
      strength = Inventory.GetStat("Strength").Level;
      control = Inventory.GetStat("Control").Level;
    };
    hpBar.UpdateHP(health, GetTotalHealth(entity.Health));
  }

  public void HealToFull() {
    var hp = GetTotalHealth(entity.Health);
    health = hp;
    hpBar.UpdateHP(health, hp);
  }

  public void Damage(DamageInfo dmg) {
    if (invis) return;
    if (movement.rolling) return;
    // A landed hit opens a 1.5 second window in which further hits are ignored.
    invis = true;
    this.DOAfter(() => invis = false, 1.5f);
    health -= dmg.damage;

    if (health <= 0) {
      movement.dead = true;
      DeathEffectManager.Instance.Die();
    }

    // The factor is 1 plus 2.6 times OutSine of control/100. Where that OutSine gives 0, a hit
    // needs at least Balance damage, 100 by default, to knock the player back.
    controlMath = 1 + EaseMethods.OutSine(control * 0.01f) * 2.6f;
    if (dmg.damage >= entity.Balance * controlMath) {
      movement.Knock(dmg.dir, dmg.knockStrength);
    }
    player.Visuals.Dmg();
    hpBar.UpdateHP(health, GetTotalHealth(entity.Health), dmg);

    if (dmg.freeze) {
      Freeze();
    }
    if (dmg.burn) Burn();
  }

  void Freeze() {
    freezeParticles.Play();
    movement.Freeze(true);
    freezeSprite.color = new Color(1,1,1,0.7f);
    this.DOAfter(() => {
      var f = freezeSprite.DOColor(Color.clear, 1f);
      f.SetEase(Ease.InQuart);
      f.onComplete += () => {
        movement.Freeze(false);
      };
    }, 1f);
  }

  void Burn() {
    // Four ticks at 0, 0.5, 1 and 1.5 seconds each flash the damage visual and knock with zero
    // strength. None of them lowers health.
    for (int i = 0; i < 4; i++) {
      this.DOAfter(() => {
        player.Visuals.Dmg();
        movement.Knock(Vector2.zero, 0);
        burnParticles.Play();
      }, 0.5f * i);
    }
  }

  int GetTotalHealth(int hp) {
    // The maximum health is hp times 1 plus 0.8 times OutSine of strength/100, rounded to the
    // nearest integer.
    strengthMath = 1 + EaseMethods.OutSine(strength * 0.01f) * 0.8f;
    return Mathf.RoundToInt(hp * strengthMath);
  }
}
