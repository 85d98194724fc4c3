using TMPro;
using UnityEngine;

public class PlayerNamer : MonoBehaviour {
  /// <summary>
  /// The search starts on this object, so its own text comes before any child's.
  /// </summary>
  public void UpdateName(string name) => GetComponentInChildren<TextMeshProUGUI>().text = name;
}
