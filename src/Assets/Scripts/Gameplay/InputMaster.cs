using UnityEngine.InputSystem;

public class InputMaster {
  public PlayerActions Player = new PlayerActions();

  public void Enable() {
    foreach (var action in new[] { Player.AimMouse, Player.AimController, Player.Scroll, Player.Interact }) action.Enable();
  }

  public class PlayerActions {
    public InputAction AimMouse = new InputAction("<Mouse>/position");
    public InputAction AimController = new InputAction("<Gamepad>/rightStick");
    public InputAction Scroll = new InputAction("<Mouse>/scroll/y");
    public InputAction Interact = new InputAction("<Keyboard>/e");
  }
}
