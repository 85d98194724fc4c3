/*
 * Base for hand behaviours, where Interact does nothing until a subclass overrides it.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class HandScript : MonoBehaviour {
  public virtual void Interact() {}
}
