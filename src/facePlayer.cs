/*
 * Rotates this object each frame, looking at target when set, otherwise matching only the player's
 * yaw.
 */
using UnityEngine;

public class facePlayer : MonoBehaviour {
	public GameObject target;

	// Update is called once per frame
	void Update () {
		if (target == null) {
			if (playerControls.player) {
				transform.rotation = Quaternion.Euler (new Vector3 (0, playerControls.player.transform.eulerAngles.y, 0));
			}
		} else {
			transform.LookAt (target.transform);
		}
	}
}
