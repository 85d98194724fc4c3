public static class InputManager {
  public static InputMaster Input = new InputMaster();

  /// <summary>
  /// Runs on the first use of Input, so every action is enabled before it is read.
  /// </summary>
  static InputManager() => Input.Enable();
}
