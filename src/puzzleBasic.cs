/*
 * A toggle switch for puzzles. A bullet hit or a callEvent message makes it check any required
 * objects, wait activationDelay seconds, flip isActive, send callEvent to each target, enable
 * setActive and play a sound. Required objects are checked by sending them checkActivation, and
 * they answer through receiveActivations, so this script can be on either side of that exchange.
 */
using UnityEngine;
using System.Collections;

public class puzzleBasic : MonoBehaviour
{
	public bool isActive;
	public GameObject setActive;
	public bool oneTimeUse;
	public bool activateWithBullet;
	public float activationDelay;
	public AudioClip activationSound;
	[Header("Activate something once this gets activated")]
	public GameObject[] targetActivate;
	[Header("Use this only if multiple things need to be active before this is activated")]
	public GameObject[] requiredActivations;

	bool alreadyUsed;
	bool allActive;
	

	//called by object being hit by bullet
	public void gotHit(float amount)
	{
		if (activateWithBullet)
		{
			callEvent();
		}
	}
	
	public void callEvent()
	{
		// alreadyUsed is only set inside doEvent after the delay, so each call that arrives before
		// then starts its own coroutine.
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

		AudioSource audio = GetComponent<AudioSource>();
		if (audio != null)
		{
			if(activationSound!=null)
				audio.PlayOneShot(activationSound);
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
				targetActivate[i].SendMessage("callEvent", SendMessageOptions.DontRequireReceiver);
			}
		}
		// setActive is only ever switched on here; turning isActive back off leaves it active.
		if (setActive)
		{
			setActive.SetActive(true);
		}
	}

	public void checkActivation(GameObject other)
	{
		other.SendMessage("receiveActivations",isActive);
	}

	IEnumerator setupActivations()
	{
		// Starts true and is ANDed with each reply, so one inactive required object keeps it false
		// until the next check.
		allActive = true;
		for(int i=0;i<requiredActivations.Length;i++)
		{
			requiredActivations[i].SendMessage("checkActivation",gameObject,SendMessageOptions.DontRequireReceiver);
			yield return new WaitForEndOfFrame();
		}

		StartCoroutine(waitForActivations());
	}

	public void receiveActivations(bool t)
	{
		if (!allActive)
		{
			return;
		}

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
}
