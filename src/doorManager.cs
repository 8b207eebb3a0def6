/*
 * Opens and closes a door by setting the Animator bool "open". External events enter through
 * callEvent and shots enter through gotHit. Both paths end in openDoor or closeDoor, which start
 * delayCollider to switch the collider shortly after the animation begins.
 */
using UnityEngine;
using System.Collections;

public class doorManager : MonoBehaviour {

	public AudioClip doorSound;
	public AudioClip clickSound;

	public bool oneTimeUse;
	public bool requiresActivation;
	public bool openOnActivation;
	public bool openOnStart;
	public bool ignoreBullets;

	bool open;
	bool used = false;

	bool unlocked;

	void Start () {
		if (openOnStart) {
			openDoor(false);
			// Resetting used keeps the start-open state from consuming the single toggle of a
			// oneTimeUse door.
			used = false;
		}
	}

	void openDoor (bool useSound) {
		if (used && oneTimeUse) {
			return;
		}
		used = true;
		open = true;
		GetComponent<Animator>().SetBool("open",true);
		StartCoroutine(delayCollider(useSound));
	}

	void closeDoor (bool useSound) {
		if (used && oneTimeUse) {
			return;
		}
		used = true;
		open = false;
		GetComponent<Animator>().SetBool("open",false);
		StartCoroutine(delayCollider(useSound));
	}

	/// <summary>
	/// Half a second in, the box collider becomes a trigger while open so things pass through, and
	/// turns solid while closed. The click sound plays a further half second later.
	/// </summary>
	IEnumerator delayCollider (bool useSound) {
		if (useSound) {
			GetComponent<AudioSource>().PlayOneShot(doorSound);
		}
		yield return new WaitForSeconds(0.5f);
		if (!open) {
			GetComponent<BoxCollider>().isTrigger = false;
		} else {
			GetComponent<BoxCollider>().isTrigger = true;
		}
		yield return new WaitForSeconds(0.5f);
		if (useSound) {
			GetComponent<AudioSource>().PlayOneShot(clickSound);
		}
	}

	/// <summary>
	/// With requiresActivation set, the first call only unlocks the door unless openOnActivation is
	/// also set. After unlocking, hits through gotHit can toggle the door.
	/// </summary>
	public void callEvent () {
		if (!requiresActivation) {
			callActivatedEvent();
		} else {
			unlocked = true;
			if (openOnActivation) {
				callActivatedEvent();
			}
		}
	}

	void callActivatedEvent () {
		if (!open) {
			openDoor(true);
		} else {
			closeDoor(true);
		}
	}

	public void gotHit (float amount) {
		if (!ignoreBullets) {
			if (!requiresActivation) {
				callEvent();
			} else {
				if (unlocked) {
					callActivatedEvent();
				}
			}
		}
	}
}
