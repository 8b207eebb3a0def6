using UnityEngine;
using Rewired;

/// <summary>
/// Keeps which input the player last used: a key or mouse button makes it keyboard, a joystick
/// button controller, a touch screen. It stays none until the first input.
/// </summary>
public class controllerTypeManager : MonoBehaviour {

	public enum controllerTypes { none, mouse, keyboard, controller, screen }

	public static controllerTypeManager manager;
	public static controllerTypes controllerType;
	public static bool usingController;
	public static bool usingKeyboard;

	void Awake () {
		manager = this;
	}

	void Update () {
		// Checked in this order so the later ones win: the engine also counts joystick buttons
		// as keys, and touches as mouse clicks.
		if (Input.anyKeyDown) {
			setControllerType (controllerTypes.keyboard);
		}
		if (ReInput.isReady) {
			foreach (Controller c in ReInput.controllers.Controllers) {
				if (c.type == ControllerType.Joystick && c.GetAnyButtonDown ()) {
					setControllerType (controllerTypes.controller);
				}
			}
		}
		if (Input.touchCount > 0) {
			setControllerType (controllerTypes.screen);
		}
	}

	void setControllerType (controllerTypes a_Type) {
		controllerType = a_Type;
		usingController = a_Type == controllerTypes.controller;
		usingKeyboard = a_Type == controllerTypes.keyboard;
	}
}
