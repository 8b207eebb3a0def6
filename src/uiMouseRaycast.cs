/*
 * Enables the canvas GraphicRaycaster only while the mouse manager reports the cursor as shown;
 * the cached usingRaycast flag means the component is only touched when that state changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiMouseRaycast : MonoBehaviour{
	
    bool usingRaycast = true;

	void Update () {

		if (mouseManager.manager != null) {

			if (mouseManager.manager.showingMouse) {
				if (!usingRaycast) {
					setRaycastState (true);
				}

			} else {
				if (usingRaycast) {
					setRaycastState (false);
				}
			}

		}

		
	}

	void setRaycastState(bool state){
		usingRaycast = state;

		GetComponent<GraphicRaycaster> ().enabled = state;
	}
}
