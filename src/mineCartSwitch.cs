/*
 * Operates a track switch lever. A mouse click whose ray hits this object, or a hit through
 * gotHit, activates it when within 5 units, unlocked and not time-locked. Activation swings the
 * lever, optionally selects a specific track on the cartTrackManager, resets the track, fires its
 * event and locks or unlocks other objects. With autoReset the lever returns after resetDelay;
 * without it the switch stays active and ignores further use.
 */
using UnityEngine;
using System.Collections;

public class mineCartSwitch : MonoBehaviour {

	public Transform lever;
	public cartTrackManager manager;
	public bool autoReset;
	public float resetDelay = 1;
	public AudioClip leverSound;

	// Toggling specific tracks.
	public bool setSpecificTrack;
	public int specificTrack;

	public bool locked;
	public GameObject[] lockOnUse;
	public GameObject[] unlockOnUse;

	public bool requiresTimeUnlock;
	private bool isTimeLocked;

	/// <summary>
	/// Lever x angles in degrees; Update eases the lever toward targetPos.
	/// </summary>
	private float inactivePos = 30;
	private float activePos = -30;
	private float targetPos;
	private bool isActive;

	// Use this for initialization
	void Start () {
		targetPos = inactivePos;
		if (requiresTimeUnlock) {
			isTimeLocked = true;
		}
	}
	
	// Update is called once per frame
	void Update () {

		lever.localRotation = Quaternion.Lerp (lever.localRotation, Quaternion.Euler (targetPos, 0, 0), Time.deltaTime * 4);

		if (Input.GetMouseButtonDown (0)) {
			fingerRaycast (Input.mousePosition);
		}

	}

	public void doRaycastEvent (float dist) {
		
		if (!isActive && dist < 5) {

			if (locked) {
				return;
			}

			if (isTimeLocked) {
				return;
			}

			setActiveState (true);
			if (setSpecificTrack) {
				manager.setTrackSetting (specificTrack);
			}
			manager.resetTrack ();
			manager.doEvent ();
			manageLocks ();

		} 

	}

	void gotHit (float amount) {
		// Passes a distance of 1, so hits always count as in range.
		doRaycastEvent (1);
	}

	public void fingerRaycast (Vector2 pos) {
		RaycastHit hit;
		Ray ray = cameraManager.Instance.cam.ScreenPointToRay(pos); 
		if (Physics.Raycast (ray, out hit)) {
			if (hit.transform == transform) {
				doRaycastEvent (hit.distance);
			}
		}
	}

	void setActiveState (bool state) {

		// A time lock, or an auto-reset switch that is already active, leaves the state unchanged.
		if (isTimeLocked) {
			return;
		}

		if (autoReset) {
			if (isActive) {
				return;
			}
		}

		if (state != isActive) {
			AudioSource src = GetComponent <AudioSource>();
			if (src) {
				src.PlayOneShot (leverSound);
			}
		}

		isActive = state;

		if (state) {
			targetPos = activePos;
		} else {
			targetPos = inactivePos;
		}

		if (autoReset) {
			StartCoroutine (doReset ());
		}

	}

	/// <summary>
	/// After resetDelay the lever returns to inactive, and the sound plays only if it was still
	/// active.
	/// </summary>
	IEnumerator doReset () {

		yield return new WaitForSeconds (resetDelay);

		bool state = false;

		if (state != isActive) {
			AudioSource src = GetComponent <AudioSource>();
			if (src) {
				src.PlayOneShot (leverSound);
			}
		}

		isActive = state;

		if (state) {
			targetPos = activePos;
		} else {
			targetPos = inactivePos;
		}

	}

	public void setLockState (bool state) {
		locked = state;
	}

	/// <summary>
	/// Switch targets get setLockState directly, and an inactive one is activated just for the call
	/// and then deactivated. Other targets receive setLockState by BroadcastMessage to their
	/// components and children, with no error if nothing handles it.
	/// </summary>
	void manageLocks () {

		for (int i = 0; i < lockOnUse.Length; i ++) {
			mineCartSwitch script = lockOnUse[i].GetComponent <mineCartSwitch>();
			if (script) {
				if (script.gameObject.activeInHierarchy) {
					script.setLockState (true);
				} else {
					script.gameObject.SetActive (true);
					script.setLockState (true);
					script.gameObject.SetActive (false);
				}
			} else {
				lockOnUse[i].BroadcastMessage ("setLockState", true, SendMessageOptions.DontRequireReceiver);
			}
		}

		for (int i = 0; i < unlockOnUse.Length; i ++) {
			mineCartSwitch script = unlockOnUse[i].GetComponent <mineCartSwitch>();
			if (script) {
				if (script.gameObject.activeInHierarchy) {
					script.setLockState (false);
				} else {
					script.gameObject.SetActive (true);
					script.setLockState (false);
					script.gameObject.SetActive (false);
				}
			} else {
				unlockOnUse[i].BroadcastMessage ("setLockState", false, SendMessageOptions.DontRequireReceiver);
			}
		}

	}

	/// <summary>
	/// Only switches with requiresTimeUnlock lose their time lock here.
	/// </summary>
	public void timeUnlock () {
		if (requiresTimeUnlock) {
			isTimeLocked = false;
		}
	}

}
