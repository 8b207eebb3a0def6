using UnityEngine;

/// <summary>
/// The full-screen planet map; isActive is true while it is shown, and weapons do not fire meanwhile.
/// </summary>
public class globalMapManager : MonoBehaviour {

	public static bool isActive;

	void OnEnable () {
		isActive = true;
	}

	void OnDisable () {
		isActive = false;
	}
}
