/*
 * Keeps this object at the offset from platformToFollow captured in Start, and parents a
 * Player-tagged collider to it while that collider stays in the trigger and is not dying, so the
 * player rides along.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class playerPlatform : MonoBehaviour {

	public Transform platformToFollow;
	Vector3 offset;

	// Use this for initialization
	void Start () {
		if(platformToFollow)
			offset = transform.position - platformToFollow.position;
	}

	// Update is called once per frame
	void Update () {
		if(platformToFollow)
		{
			transform.position = platformToFollow.position + offset;
		}
	}

	void OnTriggerStay (Collider other)
	{
		if(other.tag == "Player" && other.transform.parent != transform && !other.GetComponent<playerHealth>().m_Dying) {
			other.transform.parent = transform;

			Debug.Log("Player is now on platform!");
		}
	}

	IEnumerator applyParent (GameObject other) {
		yield return new WaitForEndOfFrame ();
		other.transform.parent = this.transform;
	}

	void OnTriggerExit (Collider other)
	{
		if(other.tag == "Player") {
						other.transform.parent = null;
						// Unity applies DontDestroyOnLoad only to root objects, so it is called
						// here, after the player is back at the root.
						DontDestroyOnLoad (playerControls.player);
				}
	}


}
