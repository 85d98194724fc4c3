/*
 * A pickup lying in the world: UpdateItem fills it from an ItemSlot, JumpInTheAir tosses it up and
 * back down, and touching a Player adds it to the Inventory and shrinks it away.
 */
using DG.Tweening;
using UnityEngine;

public class ItemScript : Entity {
  Rigidbody2D rb;
  Collider2D col;
  Tween move;

  public ItemObj item;
  public int amount;

  bool initialized = false;

  public void Init() {
    initialized = true;
    sr = GetComponentInChildren<SpriteRenderer>();
    rb = GetComponent<Rigidbody2D>();
    col = GetComponent<Collider2D>();
    // The collider stays off until the landing tween completes, so the item cannot be collected
    // mid-jump.
    col.enabled = false;
    sr.sprite = null;
  }

  public void JumpInTheAir() {
    var m = Random.Range(-0.5f, 0.5f);

    move = rb.DOMove(rb.position + new Vector2(m, 0.6f), 0.3f).SetEase(Ease.OutCirc);
    move.onComplete += () => {
      // The fall moves a quarter of the same sideways offset and drops 0.55 to 0.95, more than the
      // 0.6 rise, so the item lands below where it started.
      move = rb.DOMove(rb.position + new Vector2(m/4, Random.Range(-0.55f, -0.95f)), 0.2f).SetEase(Ease.InCirc);
      move.onComplete += () => col.enabled = true;
    };
  }

  public void UpdateItem(ItemSlot _item) {
    if (!initialized) Init();
    item = _item.item;
    amount = _item.amount;
    sr.sprite = item.sprite;
  }

  private void OnTriggerEnter2D(Collider2D collision) {
    if (collision.TryGetComponent<Player>(out _)) {
      move.Kill(false);

      Inventory.PickupItem(new ItemSlot(item, amount));
      Tween scale = transform.DOScale(0, 0.2f);
      scale.onComplete += () => {
        transform.DOKill();
        Destroy(gameObject);
      };
    }
  }
}
