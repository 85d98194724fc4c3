/*
 * On the owning peer, each physics step sets the void material's _VoidOffset to 5% of the main
 * camera's position.
 */
using UnityEngine;

public class PlayerMisc : MonoBehaviour {
  public Material voidMat;

  private void FixedUpdate() {
    if (!Player.Instance.netObj.HasStateAuthority) return;
    
    voidMat.SetVector("_VoidOffset", 
      Camera.main.transform.position * 0.05f
    );
  }
}
