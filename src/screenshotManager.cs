using UnityEngine;
using Rewired;

/// <summary>
/// Screenshot mode from the pause menu: hides the interface until the player clicks, taps or
/// presses Cancel.
/// </summary>
public class screenshotManager : MonoBehaviour {

	public static screenshotManager manager;

	/// <summary>
	/// The interface hidden while in screenshot mode.
	/// </summary>
	public GameObject[] hideObjects = new GameObject[0];

	bool active;

	void Awake () {
		manager = this;
	}

	public void startScreenshotMode () {
		setHidden (true);
	}

	void Update () {
		// Menu buttons act on release, so the click that chose this mode does not also end it.
		if (active && (Input.GetMouseButtonDown (0) || (ReInput.isReady && ReInput.players.GetPlayer (0).GetButtonDown ("Cancel")))) {
			setHidden (false);
		}
	}

	void setHidden (bool a_State) {
		active = a_State;
		for (int i = 0; i < hideObjects.Length; i++) {
			hideObjects[i].SetActive (!a_State);
		}
	}
}
