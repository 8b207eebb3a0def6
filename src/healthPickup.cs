/*
 * Health pickup that checks every 0.1 seconds whether the player is within two units. On contact
 * it sends gotHealth with 10, spawns a break particle and deactivates itself.
 */
using UnityEngine;

public class healthPickup : MonoBehaviour {

	bool pickedUp;
	float counter;

	public GameObject breakParticle;

	void FixedUpdate () {
		if (!pickedUp) {
			counter += Time.fixedDeltaTime;
			if (counter >= 0.1f) {
				checkPlayer();
				counter = 0;
			}
		}
	}

	void checkPlayer () {
		if (!pickedUp) {
			if (playerControls.player != null) {
				if (Vector3.Distance(transform.position, playerControls.player.transform.position) < 2) {
					// Set before doPickup so that later checks stop.
					pickedUp = true;
					doPickup();
				}
			}
		}
	}
	
	void doPickup () {
		if (playerControls.player) {
			playerControls.player.SendMessage("gotHealth", 10f, SendMessageOptions.DontRequireReceiver);
		}
		Instantiate(breakParticle, transform.position, Quaternion.Euler(0, 0, 0));
		gameObject.SetActive(false);
	}
}
