/*
 * Logs this object's name when the first result of a UI raycast at a left-click position is this
 * object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class debugUIRaycast : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown(0)){
			PerformRaycast();
		}
	}
	void PerformRaycast(){
		PointerEventData eventData = new PointerEventData(EventSystem.current);
		eventData.position = Input.mousePosition;
		List<RaycastResult> raycastResults = new List<RaycastResult>();

		// RaycastAll returns the hits sorted by the event system, so index 0 is the frontmost.
		EventSystem.current.RaycastAll(eventData, raycastResults);
		int first = raycastResults.Count;
		int second = 0;
		if (raycastResults != null && first > second) {
			if (raycastResults [second].gameObject == this.gameObject) {
				Debug.Log (this.gameObject.name);
			}
		}
	}
}
