using System.Collections.Generic;
using UnityEngine;

public class Chest : MonoBehaviour, Interactable {
  public GameObject itemPrefab;
  public List<ItemSlot> items;

  /// <summary>
  /// Each slot spawns one item at the chest. The list is then cleared, so a second use spawns
  /// nothing.
  /// </summary>
  public void Interact(PlayerInteraction player) {
    items.ForEach(slot => {
      var item = Instantiate(itemPrefab, transform.position, Quaternion.identity).GetComponent<ItemScript>();
      item.UpdateItem(slot);
      item.JumpInTheAir();
    });
    items.Clear();
  }

  public GameObject GetObject() => gameObject;
  public float GetDistance() => 1;
}
