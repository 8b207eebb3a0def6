/// <summary>
/// The controller button a toolTip shows through ConsoleButtonSprite; None shows no button.
/// </summary>
public enum JoystickButton {
	None
}
