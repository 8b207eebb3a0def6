/*
 * Drives the ship model used in the star map's flying mode. setFlyingState turns on its camera and
 * thrusters, clears its velocity and projects the player locator into the rotation widget, or
 * returns everything to rest.
 */
using UnityEngine;

public class starmapShip : MonoBehaviour {
	public GameObject thruster1;
	public GameObject thruster2;

	public Camera uiCam;
	public Camera starmapCam;

	public GameObject starmapRotate;

	public bool flying;

	private Vector2 localPos;

	// Use this for initialization
	void Start () {
		thruster1.SetActive(false);
		thruster2.SetActive(false);

		starmapRotate.SetActive(false);
	}

	public void setFlyingState(bool state){
		flying = state;
		if(flying){
			setSpeedLevel(2);
			GetComponent<starmapFlight>().immune = true;
			Rigidbody rBody = GetComponent<Rigidbody>();
			rBody.velocity = Vector3.zero;
			Vector3 shipStartPos = starmapManager.manager.m_PlayerPosition.transform.localPosition;
			RectTransform playerTrans = starmapManager.manager.m_PlayerPosition.GetComponent<RectTransform>();

			transform.localPosition = new Vector3(0,0,-0.2f);
			GetComponent<Camera>().enabled = true;

			starmapRotate.SetActive(true);
			Vector2 screenPoint = starmapCam.WorldToScreenPoint(shipStartPos);
			
			Vector2 pos;
		
			RectTransform rTrans = starmapRotate.GetComponent<RectTransform>();
			// localPos keeps the locator's projected point while the widget itself is recentred.
			if(RectTransformUtility.ScreenPointToLocalPointInRectangle(playerTrans, screenPoint, starmapCam, out pos))
			{
				rTrans.localPosition = pos;
			}
			
			localPos = rTrans.localPosition;
			rTrans.localPosition = Vector2.zero;
		}else{
			GetComponent<Camera>().enabled = false;
			transform.localRotation = Quaternion.Euler(Vector3.forward);
			transform.localPosition = Vector3.zero;
			starmapRotate.SetActive(false);
		}
	}

	/// <summary>
	/// Treats the thrusters as a level: below 0 both are off, from 0 the first is on, and from 1
	/// the second is on too; a level of 0 leaves the second unchanged.
	/// </summary>
	void setSpeedLevel(int speed){
		if(speed<0){
			thruster1.SetActive(false);
			thruster2.SetActive(false);
		}
		if(speed>=0){
			thruster1.SetActive(true);
		}
		if(speed>=1){
			thruster2.SetActive(true);
		}
	}
}
