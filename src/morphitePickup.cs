/*
 * Collectible that follows the player after being touched, drifting toward a point five units
 * ahead with small random jitter. Once given an altar, position or crystal target, it flies there
 * without the offset and explodes after explosionDelay. It then activates a configured object or
 * calls back the altar before destroying itself. It can also hide while the player object is
 * inactive.
 */
using UnityEngine;
using System.Collections;

public class morphitePickup : MonoBehaviour {

	public AudioClip morphiteSound;

	public GameObject explosionParticle;

	public GameObject activateAfterExplosion;

	public bool invisibleIfPlayerDeactivated;

	Transform target;
	Vector3 randPos;
	float randCounter;
	bool canFollow;

	public float followDelay = 1;
	public float explosionDelay = 1;

	morphiteAltar targetAltar;

	bool useOffset = true;

	bool invisible;
	
	public Light pointLight;

	// Update is called once per frame
	void Update () {
		if (canFollow) {
			if (target) {
				if (useOffset) {
					// Lerp with deltaTime * 0.75 covers a fraction of the remaining distance each
					// frame, so the pickup eases in rather than moving at a fixed speed.
					transform.position = Vector3.Lerp(transform.position, target.transform.position + target.transform.forward * 5 + randPos, Time.deltaTime * 0.75f);
				} else {
					transform.position = Vector3.Lerp(transform.position, target.transform.position + randPos, Time.deltaTime * 0.75f);
				}
				randCounter += Time.deltaTime;
				// A new jitter offset, up to half a unit per axis, is picked every quarter second.
				if (randCounter > 0.25f) {
					randCounter = 0;
					randPos = new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f));
				}
			}
		}
		if (invisibleIfPlayerDeactivated) {
			if (invisible) {
				if (playerControls.player.activeInHierarchy) {
					setInvisibleState(false);
				}
			} else {
				if (!playerControls.player.activeInHierarchy) {
					setInvisibleState(true);
				}
			}
		}
	}

	void setInvisibleState (bool state) {
		invisible = state;
		if (GetComponent<Renderer>()) {
			GetComponent<Renderer>().enabled = !state;
			if (pointLight) {
				pointLight.enabled = !state;
			}
		}
	}

	void OnTriggerEnter (Collider other) {
		// Only the first player contact counts, since later entries are ignored once a target
		// exists.
		if (!target) {
			if (other.tag == "Player") {
				target = other.transform;
				GetComponent<AudioSource>().PlayOneShot(morphiteSound);
				StartCoroutine(delayFollow());
			}
		}
	}

	IEnumerator delayFollow () {
		yield return new WaitForSeconds(followDelay);
		canFollow = true;
	}

	public void setSpecialTarget (Transform other, morphiteAltar alt) {
		targetAltar = alt;
		target = other;
		useOffset = false;
		StartCoroutine(doDelay());
	}

	public void setPositionTarget (Transform other) {
		// Unlike the other setters, this one enables following immediately. Otherwise canFollow is
		// only set by delayFollow after a player touch.
		canFollow = true;
		target = other;
		useOffset = false;
		StartCoroutine(doDelay());
	}

	public void setCrystalTarget (Transform other) {
		target = other;
		useOffset = false;
		StartCoroutine(doDelay());
	}

	IEnumerator doDelay () {
		yield return new WaitForSeconds(explosionDelay); 
		Instantiate(explosionParticle, transform.position, Quaternion.Euler(0, 0, 0));
		yield return new WaitForSeconds(0.25f);
		if (activateAfterExplosion) {
			activateAfterExplosion.SetActive(true);
		} else {
			if (targetAltar) {
				targetAltar.activateWeapon();
			}
		}
		Destroy(gameObject);
	}
}
