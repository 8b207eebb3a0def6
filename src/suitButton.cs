/*
 * Passes a UI button press to the suit manager, using this button's index as the category number.
 */
using UnityEngine;

public class suitButton : MonoBehaviour {

	public int buttonNum;
	public suitManager suitM;

	public void pressedButton()
	{
		suitM.updateButton(buttonNum);
	}
}
