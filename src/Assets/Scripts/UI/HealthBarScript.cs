using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HealthBarScript : MonoBehaviour {
  public static HealthBarScript Instance { get; private set; }

  private void Awake() => Instance = this;

  public void UpdateHP(int hp, int max, DamageInfo dmg = null) {
    GetComponentInChildren<TextMeshProUGUI>().text = hp + "/" + max;
    // 100 of 200 gives 0.5. A max of 0 gives an infinite or NaN fill, not an exception.
    GetComponentInChildren<Image>().fillAmount = (float)hp / max;
  }
}
