/*
 * When the player's object touches it, enables activateObject, shows the notification if a
 * notification manager exists, spawns destroyParticle and removes itself.
 */
using UnityEngine;
using UnityEngine.UI;


public class storyUnlockPickup : MonoBehaviour
{
	public GameObject activateObject;
	public GameObject destroyParticle;
	public string notification;
	public float timeOnScreen;

	private bool used;

	void Start ()
	{
		
	}
	
	
	void Update ()
	{
		
	}
	
	void OnTriggerEnter (Collider other)
	{
		if(other.gameObject == playerControls.player && !used)
		{
			if(activateObject)
			{
				activateObject.SetActive(true);
			}
			doDestroy();
			// used stops a second entry from firing before the deferred Destroy takes effect.
			used = true;
		}
	}

	void doDestroy()
	{
		if(notificationManager.notify)
		{
			notificationManager.notify.showNotification(notification,timeOnScreen);
		}
		Instantiate(destroyParticle,transform.position,Quaternion.Euler(0,0,0));
		Destroy(gameObject);
	}
	
}
