using UnityEngine.InputSystem;

// The Input System's generated class for the game's controls: the Player map, each action bound to its control.
public class InputMaster {
  public PlayerActions Player { get; } = new PlayerActions();

  public void Enable() {
    Player.AimMouse.Enable();
    Player.AimController.Enable();
    Player.Scroll.Enable();
    Player.Interact.Enable();
  }

  public class PlayerActions {
    public InputAction AimMouse = new InputAction("<Mouse>/position");
    public InputAction AimController = new InputAction("<Gamepad>/rightStick");
    public InputAction Scroll = new InputAction("<Mouse>/scroll/y");
    public InputAction Interact = new InputAction("<Keyboard>/e");
  }
}
