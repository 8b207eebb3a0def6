using UnityEngine;

/// <summary>
/// Platform gun: puts a platform to stand on where the player looks, distance ahead of the camera.
/// </summary>
public class platformGun : MonoBehaviour {

	public GameObject platform;
	public float distance = 8f;

	/// <summary>
	/// False, with nothing spawned, when something is in the way before that point.
	/// </summary>
	public bool spawnPlatform () {
		Transform cam = playerControls.player.GetComponent<playerControls> ().cam;
		RaycastHit hit;
		if (Physics.Raycast (cam.position, cam.forward, out hit, distance, playerControls.raycastLayerMask)) {
			return false;
		}
		Instantiate (platform, cam.position + cam.forward * distance, Quaternion.Euler (0f, cam.eulerAngles.y, 0f));
		return true;
	}
}
