using UnityEngine;

/// <summary>
/// The controller map screen of the options; mapOpen is true while it is shown, and the options
/// menu ignores its own input meanwhile.
/// </summary>
public class controllerMapUI : MonoBehaviour {

	public static bool mapOpen;

	void OnEnable () {
		mapOpen = true;
	}

	void OnDisable () {
		mapOpen = false;
	}
}
