/*
 * Keeps a list of the Interactables whose triggers overlap the player and lets the Interact input
 * act on the nearest one. Each physics step it fades the prompt in or out and places it above that
 * object, at the height it reports through GetDistance.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PlayerInteraction : MonoBehaviour {
  [Header("References")]
  public Transform prompt;
  public CanvasGroup promptGroup;
  [Header("Values")]
  public Player player;
  List<Interactable> touching = new List<Interactable>();
  InputMaster input;

  private void Start() {
    player = GetComponentInParent<Player>();
    input = new InputMaster();
    input.Enable();

    input.Player.Interact.started += x => {
      if (touching.Count == 0) return;
      Closest().Interact(this);
    };
  }

  private void OnTriggerEnter2D(Collider2D collision) {
    if (collision.TryGetComponent<Interactable>(out Interactable item)) {
      touching.Add(item);
    }
  }

  private void OnTriggerExit2D(Collider2D collision) {
    if (collision.TryGetComponent<Interactable>(out Interactable item)) {
      touching.Remove(item);
    }
  }

  private void FixedUpdate() {
    // A fade tween is started every physics step, whether or not the count changed.
    promptGroup.DOFade(touching.Count == 0 ? 0 : 1, 0.15f);
    if (touching.Count == 0) return;

    var closest = Closest();
    prompt.transform.position = closest.GetObject().transform.position + Vector3.up * closest.GetDistance();
  }

  Interactable Closest() {
    Interactable closest = null;
    var dist = float.MaxValue;
    // Ties keep the earlier entry, because only a strictly smaller distance replaces the current
    // pick.
    touching.ForEach(x => {
      var d = Vector2.Distance(transform.position, x.GetObject().transform.position);
      if (d < dist) {
        dist = d;
        closest = x;
      }
    });
    return closest;
  }
}
