using UnityEngine;

/// <summary>
/// Shows the mouse pointer for menus and hides and locks it for play.
/// </summary>
public class mouseManager : MonoBehaviour {

	public static mouseManager manager;

	/// <summary>
	/// Whether the pointer is shown; the value set in the scene applies at start.
	/// </summary>
	public bool showingMouse;

	void Awake () {
		manager = this;
	}

	void Start () {
		setOverrideState (showingMouse);
	}

	/// <summary>
	/// True while a menu needs the pointer, false to hand the mouse back to aiming.
	/// </summary>
	public void setOverrideState (bool a_State) {
		showingMouse = a_State;
		Cursor.visible = a_State;
		Screen.lockCursor = !a_State;
	}
}
