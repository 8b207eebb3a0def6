/*
 * Awards a random number of chunks once, when the player comes within 2 units. The distance is
 * checked every 0.1 s of physics time rather than every physics step. The award adds to the shared
 * chunk total, shows a notification, plays a sound, may spawn a particle, and then deactivates
 * this object.
 */
using UnityEngine;

public class chunkPickup : MonoBehaviour {
	
	public GameObject breakParticle;
	private bool pickedUp = false;
	private float counter;

	public int rangeMin = 5;
	public int rangeMax = 20;
	
	// Use this for initialization
	void Start () {
		// Do we have our EightBall trinket?
		if (JALVIBEX.ConsoleManagers.User.ConsoleUserManager.Instance != null && JALVIBEX.ConsoleManagers.User.ConsoleUserManager.Instance.PrimaryUser != null && saveManager.GetInt("trinketEightBall") > 0) {
			// The eight-ball bonus moves both bounds up, so the default 5–20 becomes 15–30.
			this.rangeMin += 10;
			this.rangeMax += 10;
		}
	}
	
	void FixedUpdate () {
		if (!this.pickedUp) {
			counter += Time.fixedDeltaTime;
			if (counter >= 0.1f) {
				checkPlayer();
				counter = 0f;
			}
		}
	}
	
	private void checkPlayer () {
		if (!pickedUp) {
			if (playerControls.player != null && Vector3.Distance (this.transform.position, playerControls.player.transform.position) < 2) {
				// Set before awarding so that a later check in the same or a following step cannot
				// pay out twice.
				pickedUp = true;
				doChunks();
			}
		}
	}
	
	private void doChunks () {
		// Integer Random.Range excludes its upper bound, hence the +1: with 5 and 20 the result is
		// any of 5 through 20.
		int pickupVal = Random.Range (this.rangeMin, this.rangeMax+1);
		chunksManager.chunks += pickupVal;
		notificationManager.notify.showNotification("+" + pickupVal + " Chunks", 2.0f);
		
		sfxManager.sfx.PlaySingleSoundName ("chunks");
		
		if (breakParticle) {
			Instantiate(breakParticle, this.transform.position, Quaternion.Euler(0f,0f,0f));
		}
		
		this.gameObject.SetActive(false);
	}
}
