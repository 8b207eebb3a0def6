/*
 * Every 0.1 s of fixed time, checks whether the player is within 2 units, and then collects the
 * pickup once. Collecting spawns pickupParticle, adds quantity of resourceName to the resources
 * page if it exists, plays the sound, and shows a notification. The object is then deactivated,
 * not destroyed.
 */
using UnityEngine;

public class resourcePickup : MonoBehaviour {

	public GameObject pickupParticle;
	public string resourceName = "Xenite";
	public string notification = string.Empty;
	public int quantity = 1;
	public string pickupSoundName = "pickup2";
	/// <summary>
	/// Set before pickupAndDestroy runs, so FixedUpdate stops checking and the reward is given only
	/// once.
	/// </summary>
	private bool pickedUp;

	private float counter;

	/// <summary>
	/// Only takes effect if called before the pickup happens.
	/// </summary>
	public void setResourceAmount(int q)
	{
		Debug.Log("QUANTITY SET TO: " + q);
		quantity = q;
	}

	void FixedUpdate () 
	{
		if(!pickedUp) {
			counter += Time.fixedDeltaTime;
			// Throttles the distance check to about ten times per second instead of every physics
			// step.
			if (counter >= 0.1f) {
				checkPlayer();
				counter = 0;
			}
		}
	}

	void checkPlayer()
	{
		if(!pickedUp && playerControls.player != null)
		{
			float _dist = Vector3.Distance(transform.position, playerControls.player.transform.position);
			if(_dist < 2)
			{
				pickedUp = true;
				pickupAndDestroy();
			}
		}
	}

	void pickupAndDestroy()
	{
		Instantiate(pickupParticle, transform.position, Quaternion.Euler(0, 0, 0));

		if(resourcesPage.resource)
		{
			resourcesPage.resource.addResource(resourceName, quantity);
		}
		else
		{
			Debug.LogWarning("resources page not active!");
		}

		doSound();

		notificationManager.notify.showNotification("+" + quantity + " " + resourceName, 1);

		gameObject.SetActive(false);
	}

	void doSound()
	{
		if(sfxManager.sfx)
		{
			sfxManager.sfx.PlaySingleSoundName(pickupSoundName);
		}
	}
}
