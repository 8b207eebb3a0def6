using UnityEngine;

/// <summary>
/// Grappling hook: fired at a grapple point (tag GrapplePoint or GrappleSwing) in range where the
/// player looks, it launches the player towards it. Each grapplingDistance upgrade adds 10 to the
/// range.
/// </summary>
public class grapplingHook : MonoBehaviour {

	public float distance = 50f;

	public void doGrapple () {
		playerControls controls = playerControls.player.GetComponent<playerControls> ();
		float range = distance + saveManager.GetInt ("grapplingDistance") * 10f;
		RaycastHit hit;
		if (Physics.Raycast (controls.cam.position, controls.cam.forward, out hit, range, playerControls.raycastLayerMask)) {
			if (hit.transform.tag == "GrapplePoint" || hit.transform.tag == "GrappleSwing") {
				controls.addSwingVelocity ((hit.point - controls.transform.position).normalized);
			}
		}
	}
}
