public static class InputManager {
  public static InputMaster Input { get; } = Enabled(new InputMaster());

  static InputMaster Enabled(InputMaster input) {
    input.Enable();
    return input;
  }
}
