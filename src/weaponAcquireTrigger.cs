/*
 * Shows a weapon notification once, either when enabled (after an optional delay) or when disabled
 * (right away, ignoring delay).
 */
using UnityEngine;
using System.Collections;

public class weaponAcquireTrigger : MonoBehaviour{
[System.Serializable]
public enum trigger{onEnable,onDisable};

public trigger triggerType;

public float delay;

public AudioClip sound;
bool used = false;

public string topText = "Weapon Acquired";
public string bottomText = "Charged Laser";

	void OnEnable(){
		if (triggerType == trigger.onEnable) {
			if (delay > 0) {
				StartCoroutine (delayEvent ());
			} else {
				doEvent ();
			}

		}

	}

	void OnDisable(){
		if (triggerType == trigger.onDisable) {
			doEvent ();
		}
	}

	IEnumerator delayEvent(){
		yield return new WaitForSeconds (delay);
		doEvent ();
	}

	void doEvent(){
		// The flag is set even when no notification object exists, so a missed message is not
		// retried.
		if (!used) {
			used = true;

            if (fadingNotification.notify)
            {
                fadingNotification.notify.showNotification(topText, bottomText, 2.5f, 1, sound);
            }

		}
	}


}
