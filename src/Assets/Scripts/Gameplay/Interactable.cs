using UnityEngine;

/// <summary>
/// Something a player can use, such as Chest.
/// </summary>
public interface Interactable {
  void Interact(PlayerInteraction player);
  GameObject GetObject();
  float GetDistance();
}
