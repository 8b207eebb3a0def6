using UnityEngine;

/// <summary>
/// Moves the weaponsPage information for displaying new workshop weapons
/// </summary>
public class weaponButton : MonoBehaviour {
	
	//What should be viewed
	public int buttonNum;
	
	//Attached workshop information
	public weaponsPage weapP;
	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// Passes this button's number on to the attached weaponsPage.
	/// </summary>
	public void pressedButton () {
		weapP.updateButton(buttonNum);
	}
}
