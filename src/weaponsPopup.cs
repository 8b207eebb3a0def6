using UnityEngine;

/// <summary>
/// Weapon choice popup opened with the controller's left tab: the game stands still while it is
/// open.
/// </summary>
public class weaponsPopup : MonoBehaviour {

	public static weaponsPopup popup;

	/// <summary>
	/// Starts hidden; Awake runs first so the popup can be found.
	/// </summary>
	void Awake () {
		popup = this;
		gameObject.SetActive (false);
	}

	public void openPopup () {
		gameObject.SetActive (true);
		Time.timeScale = 0f;
	}

	public void closePopup () {
		gameObject.SetActive (false);
		Time.timeScale = 1f;
	}
}
