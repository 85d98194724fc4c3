using UnityEngine.InputSystem;

public class InputMaster {
  public InputAction AimMouse = new InputAction("<Mouse>/position");
  public InputAction AimController = new InputAction("<Gamepad>/rightStick");
  public InputAction Scroll = new InputAction("<Mouse>/scroll/y");
  public InputAction Interact = new InputAction("<Keyboard>/e");
  /// <summary>
  /// Returns this same object, so Input.Player.Interact and Input.Interact are one action.
  /// </summary>
  public InputMaster Player => this;

  public void Enable() {
    // Only these four are enabled; an added action must be listed here too.
    foreach (var action in new[] { AimMouse, AimController, Scroll, Interact }) action.Enable();
  }
}
