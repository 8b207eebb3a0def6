using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On-screen button for picking up and dropping carried objects and temporary weapons: shows the
/// prompt for the object in view or in hand, and a press passes pressedPickupButton to that object.
/// </summary>
public class pickupButton : MonoBehaviour {

	public static pickupButton button;

	/// <summary>
	/// The button itself, shown only while there is an object.
	/// </summary>
	public GameObject buttonObject;
	public Text buttonText;

	GameObject target;

	void Awake () {
		button = this;
	}

	public void setButtonState (bool a_State, string a_Text, GameObject a_Target) {
		buttonObject.SetActive (a_State);
		buttonText.text = a_Text;
		target = a_Target;
	}

	/// <summary>
	/// The button's click handler.
	/// </summary>
	public void pressedButton () {
		if (target) {
			target.SendMessage ("pressedPickupButton", SendMessageOptions.DontRequireReceiver);
		}
	}
}
