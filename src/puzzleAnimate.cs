/*
 * Drives a bool parameter on an Animator from a puzzle state that flips when callEvent, a bullet
 * hit, or a chain from another puzzle piece fires. A trigger either waits activationDelay or first
 * polls requiredActivations through checkActivation and receiveActivations. Each event passes
 * callEvent to the targetActivate objects, updates the animator, can play a sound and can flip
 * back after resetDelay.
 */
using UnityEngine;
using System.Collections;

public class puzzleAnimate : MonoBehaviour {
	[Header("Target animator does not have to be set if this object has the Animator attached")]
	public Animator targetAnimator;


	public string animParameter = "Active";
	public bool isActive = false;

	public bool oneTimeUse = false;
	public bool oneStateChange = false;

	public bool activateWithBullet = false;

	public float activationDelay;

	public AudioClip activationSound;

	public bool doReset;
	public float resetDelay = .1f;

	[Header("Activate something once this gets activated")]
	public GameObject[] targetActivate;

	[Header("Use this only if multiple things need to be active before this is activated")]
	public GameObject[] requiredActivations;

	private bool alreadyUsed;

	private bool allActive = false;
	private bool alreadyChanged;

	// Use this for initialization
	void Start () {
		if(!targetAnimator){
			targetAnimator = GetComponent<Animator>();
		}
		// Pushes the initial isActive to the animator so that it matches before any event.
		doAnimation();
	}

	public void gotHit(float amount){
		if(activateWithBullet){
			callEvent();
		}
	}

	public void callEvent(){
		if(!alreadyUsed){
			if(requiredActivations.Length >0){
				StartCoroutine(setupActivations());
			}else{
				StartCoroutine(doDelay());
			}
		}
	}

	IEnumerator doDelay(){
		yield return new WaitForSeconds(activationDelay);
		doEvent();
	}

	public void doEvent(){
		// oneTimeUse is latched here, after the delay, so several calls made during
		// activationDelay all reach this check but only the first goes through.
		if(alreadyUsed){ return; }
		if(oneTimeUse){
			alreadyUsed = true;
		}
		if(!oneStateChange){
			if(!isActive){
				isActive = true;
			}else{
				isActive = false;
			}
		}else if(!alreadyChanged){
			if(!isActive){
				isActive = true;
			}else{
				isActive = false;
			}
			alreadyChanged = true;
		}
		activateTargets();
		doAnimation();
		if(doReset){
			// The reset flips isActive and the animator back but does not notify targetActivate
			// again.
			StartCoroutine(delayReset());
		}

		if(activationSound){
			AudioSource src = GetComponent<AudioSource>();
			if(!src){
				Debug.LogError("puzzleAnimate: Audio source is null!", this.gameObject);
			}else{
				src.PlayOneShot(activationSound);
			}
		}
	}

	void activateTargets(){
		if(targetActivate == null){ return; }
		for(int x = 0;x<targetActivate.Length;x++){
			if(targetActivate[x] != null){
				targetActivate[x].SendMessage("callEvent", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void doAnimation(){
		if(!targetAnimator){
			targetAnimator = GetComponent<Animator>();
		}
		if(targetAnimator){
			targetAnimator.SetBool(animParameter, isActive);
		}
	}
	public void checkActivation(GameObject other){
		other.SendMessage("receiveActivations", isActive);
	}
	
	IEnumerator setupActivations(){
		allActive = true;
		for(int x = 0;x<requiredActivations.Length;x++){
			requiredActivations[x].SendMessage("checkActivation", this.gameObject, SendMessageOptions.DontRequireReceiver);
			yield return new WaitForEndOfFrame();
		}
		StartCoroutine(waitForActivations());
	}
	
	public void receiveActivations(bool t){
		// Once one required object reports false, the round stays failed and later true replies
		// are ignored.
		if(allActive == false){ return; }
		if(allActive){
			allActive = t;
		}
	}
	
	IEnumerator waitForActivations(){
		yield return new WaitForSeconds(0.1f);
		if(allActive){
			StartCoroutine(doDelay());
		}
	}

	IEnumerator delayReset(){
		yield return new WaitForSeconds(resetDelay);
		isActive = !isActive;
		doAnimation();
	}
	
}
