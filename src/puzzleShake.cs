/*
 * Shakes the player's camera when triggered. After any required-object checks and activationDelay
 * seconds, it broadcasts doCameraShake with shakeTime to the object named Player and its children,
 * then plays a sound. Unlike the other puzzle scripts, it keeps no on/off state and has no targets
 * to forward to.
 */
using UnityEngine;
using System.Collections;

public class puzzleShake : MonoBehaviour
{
	public bool oneTimeUse;
	public float shakeTime = .5f;
	public bool activateWithBullet;
	public float activationDelay;
	public AudioClip activationSound;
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

		doAnimation();

		AudioSource audio = GetComponent<AudioSource>();
		if (audio != null)
		{
			audio.PlayOneShot(activationSound);
		}
	}
	
	void doAnimation()
	{
		// The player is looked up by name on each activation. If no object is named Player,
		// nothing shakes but the sound still plays.
		GameObject target = GameObject.Find ("Player");

		if (target)
		{
			target.BroadcastMessage("doCameraShake",shakeTime,SendMessageOptions.DontRequireReceiver);
		}
	}

	IEnumerator setupActivations()
	{
		// Each required object replies through receiveActivations, and any false reply clears this
		// flag for the current check.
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
