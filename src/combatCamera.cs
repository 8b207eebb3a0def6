/*
 * Exposes this object's Camera through a static field once Start runs.
 */
using UnityEngine;

public class combatCamera : MonoBehaviour {

	public static Camera combatCam;

	void Start () {
		combatCam = GetComponent<Camera> ();
	}
}
