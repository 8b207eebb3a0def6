/*
 * Holds the strings a tooltip raycast shows for this object. getTip returns the controller, screen
 * or keyboard variant only when checkControllerType is set and a controllerTypeManager exists;
 * otherwise, or for any other controller type, it returns tip. joystickButton picks the console
 * glyph, and None hides it.
 */
using UnityEngine;

public class toolTip : MonoBehaviour {
	public bool checkControllerType = false;
	public bool isDisabled = false;
	public string	tip 			= "Scannable";
	public string	controllerText 	= "Scannable";
	public string	keyboardText 	= "Scannable";
	public string	screenText 		= "Scannable";
	public JoystickButton joystickButton = JoystickButton.None;

	// Use this for initialization
	void Start () {
	
	}

	public string getTip()
	{
		if(checkControllerType && controllerTypeManager.manager)
		{
			if(controllerTypeManager.controllerType == controllerTypeManager.controllerTypes.controller)
			{
				return controllerText;
			}
			else if(controllerTypeManager.controllerType == controllerTypeManager.controllerTypes.screen)
			{
				return screenText;
			}
			else if(controllerTypeManager.controllerType == controllerTypeManager.controllerTypes.keyboard)
			{
				return keyboardText;
			}
			else
				return tip;
		}
		else
			return tip;
	}

	public JoystickButton getJoystickButton()
	{
		return joystickButton;
	}
}
