/*
 * Turns player or weapon contact into the same activation steps the other puzzle scripts use. Tag-
 * or name-matched trigger enters, exits and collisions, taps within range, and beam, explosion,
 * missile or laser hits all lead to callEvent. After any required objects pass and activationDelay
 * elapses, doEvent flips isActive and broadcasts callEvent to each target and its children.
 * Explosion and missile hits share a 0.25 s lockout, so repeat hits within that window are
 * ignored.
 */
using UnityEngine;
using System.Collections;

public class puzzleTrigger : MonoBehaviour
{
	public bool checkByName;
	public string targetTag = "Player";
	public bool isActive;
	public bool oneTimeUse;
	public bool useOnEnter = true;
	public bool useOnExit;
	public bool useOnCollisionEnter;
	public float activationDelay;
	public AudioClip activationSound;

	public bool triggerByExplosion;
	public bool triggerByBeam;
	public bool triggerByMissile;
	public bool triggerByLaser;
	public bool triggerByTap;
	public float tapDistance = 6f;
	
	[Header("Activate something once this gets activated")]
	public GameObject[] targetActivate;
	[Header("Use this only if multiple things need to be active before this is activated")]
	public GameObject[] requiredActivations;

	bool alreadyUsed;

	bool allActive;

	bool canExplosion = true;

	void Update()
	{
		if (triggerByTap)
		{
			if (Input.GetMouseButtonDown(0))
			{
				fingerRaycast(Input.mousePosition);
			}
		}
	}

	private void fingerRaycast(Vector2 pos)
	{
		
		Ray ray = MonoBehaviourSingleton<cameraManager>.Instance.cam.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		
		if (Physics.Raycast (ray, out hit))
		{
			// Range is measured from the player to this object, not to the hit point. With
			// tapDistance 6, a tap counts when the player is 5 units away and the ray's first hit
			// is this object.
			float dist = Vector3.Distance(playerControls.player.transform.position, transform.position);
			
			if (dist<tapDistance)
			{
				if (hit.transform.gameObject==gameObject)
				{
					callEvent ();
				}
			}
		}
	}

	/// <summary>
	/// Uses the same range rule as a tap, but the caller supplies the distance.
	/// </summary>
	public void doRaycastEvent(float dist)
	{
		if (triggerByTap)
		{
			if (dist<tapDistance)
			{
				callEvent();
			}
		}
	}

	//called by object being hit by bullet
	public void callEvent()
	{
		if (!alreadyUsed)
		{
			if (requiredActivations.Length > 0)
			{
				StartCoroutine(setupActivations());
			}
			else
			{
				StartCoroutine(doDelay());
			}
		}
	}
	
	IEnumerator doDelay()
	{
		yield return new WaitForSeconds(activationDelay);
		doEvent();
	}
	
	//called by callEvent when all preconditions are met
	public void doEvent()
	{
		if (oneTimeUse)
		{
			alreadyUsed = true;
		}
		
		//toggle activation
		if (!isActive)
		{
			isActive = true;
		}
		else
		{
			isActive = false;
		}

		activateTargets();

		if (GetComponent<AudioSource>())
		{
			GetComponent<AudioSource>().PlayOneShot(activationSound);
		}
	}
	
	void activateTargets()
	{
		if (targetActivate == null)
		{
			return;
		}
		for (int i=0; i < targetActivate.Length; i++)
		{
			if (targetActivate[i] != null)
			{
				// BroadcastMessage also reaches components on the target's children, unlike the
				// SendMessage used by the other puzzle scripts.
				targetActivate[i].BroadcastMessage("callEvent", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public void checkActivation(GameObject other)
	{
		other.BroadcastMessage("receiveActivations",isActive);
	}
	
	IEnumerator setupActivations()
	{
		// Replies from required objects come back through receiveActivations and are ANDed into
		// allActive.
		allActive = true;
		for(int i=0;i<requiredActivations.Length;i++)
		{
			requiredActivations[i].BroadcastMessage("checkActivation",gameObject,SendMessageOptions.DontRequireReceiver);
			yield return new WaitForEndOfFrame();
		}
		
		StartCoroutine(waitForActivations());
	}
	
	public void receiveActivations(bool t)
	{
		if (allActive)
		{
			allActive = t;
		}
	}
	
	IEnumerator waitForActivations()
	{
		yield return new WaitForSeconds(.1f);
		
		if (allActive)
		{
			StartCoroutine(doDelay());
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		// Setting triggerByExplosion turns off the enter, exit and collision paths.
		if (useOnEnter && !triggerByExplosion)
		{
			if (!checkByName)
			{
				if (other.tag == targetTag)
				{
					
					callEvent();
				}
			}
			else
			{
				// Name mode matches a substring, so with the default "Player" an object named
				// PlayerBody also counts.
				if(other.name.Contains(targetTag))
				{
					callEvent();
				}

			}
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if (useOnExit && !triggerByExplosion)
		{
			if (!checkByName)
			{
				if (other.tag == targetTag)
				{
					callEvent();
				}
			}
			else
			{
				if(other.name.Contains(targetTag))
				{
					callEvent();
				}

			}
		}
	}

	public void beamHit()
	{
		// The beam passes unless a one-time trigger has already fired.
		if ((oneTimeUse && !alreadyUsed) || !oneTimeUse )
		{
			if (triggerByBeam)
			{
				Debug.Log("door hit by beam");
				callEvent();
			}
		}
	}

	public void explosionHit(float damage)
	{
		if (triggerByExplosion && !alreadyUsed && canExplosion)
		{
			callEvent();

			// Cleared after calling, then set back by resetExplosion after 0.25 s. Missile hits
			// check and set the same flag.
			canExplosion = false;

			StartCoroutine(resetExplosion());
		}
	}

	public void missileHit()
	{
		if (triggerByMissile && !alreadyUsed && canExplosion)
		{
			callEvent();
			
			canExplosion = false;
			
			StartCoroutine(resetExplosion());
		}
	}

	IEnumerator resetExplosion()
	{
		yield return new WaitForSeconds(.25f);
		canExplosion = true;
	}
	
	public void gotHit(float damage)
	{
		// Laser hits arrive through gotHit, and the damage value is ignored.
		if (triggerByLaser && !alreadyUsed)
		{
			callEvent();
		}
	}

	void OnCollisionEnter(Collision other)
	{
		if (useOnCollisionEnter && !triggerByExplosion)
		{
			if (!checkByName)
			{
				if (other.transform.tag == targetTag)
				{
					Debug.Log("Collision called");
					callEvent();
				}
			}
			else
			{
				if(other.transform.name.Contains(targetTag))
				{
					callEvent();
				}
				
			}
		}
	}
}
