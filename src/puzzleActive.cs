/*
 * Toggles a target GameObject on or off when it is triggered by callEvent, a bullet hit, or
 * another puzzle piece. A trigger either starts the delayed toggle directly or first polls every
 * object in requiredActivations, each replying through receiveActivations, and goes ahead only if
 * none reports inactive. The toggle can spawn a prefab, passes callEvent on to each targetActivate
 * object, and with switchState flips back after switchDelay.
 */
using UnityEngine;
using System.Collections;

public class puzzleActive : MonoBehaviour {

	[Header("A gameobject that should be activated or deactivated in hierarchy")]
	public GameObject target;

	[Header("Activate or Deactivate")]
	public bool isActive;

	[Header("switch state does not activate")]
	public bool switchState = false;
	public float switchDelay = 1;
	public bool updateOnStart = true;

	public bool oneTimeUse = false;

	public bool activateWithBullet = false;

	public float activateDelay = 0;

	public GameObject spawnOnActivate;

	[Header("Activate something once this gets activated")]
	public GameObject[] targetActivate;

	[Header("Use this only if multiple things need to be active before this is activated")]
	public GameObject[] requiredActivations;

	private bool alreadyUsed;


	private bool allActive = false;

	// Use this for initialization
	void Start () {
		if(updateOnStart){
			if(target){
				target.SetActive(isActive);
			}else{
				Debug.LogWarning("puzzleActive does not have a target assigned!", this.gameObject);
			}
		}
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

	/// <summary>
	/// With oneTimeUse, once the event goes ahead later calls are ignored and this collider is turned off.
	/// </summary>
	IEnumerator doDelay(){
		if(oneTimeUse){
			if(GetComponent<Collider>()){
				GetComponent<Collider>().enabled = false;
			}
			// Latched before the wait, so calls that arrive during activateDelay are already
			// ignored.
			alreadyUsed = true;
		}
		yield return new WaitForSeconds(activateDelay);
		doEvent();
	}

	void doEvent(){
		Debug.Log("EVENT CALLED");
		if(isActive){
			isActive = false;
		}else{
			isActive = true;
		}
		if(spawnOnActivate){
			Instantiate(spawnOnActivate, transform.position, Quaternion.Euler(0,0,0));
		}
		if(target){
			target.SetActive(isActive);
		}
		activateTargets();
		if(switchState){
			StartCoroutine(doSwitch());
		}
	}

	/// <summary>
	/// Example: with isActive false and switchDelay 1, the target turns on, turns off one second
	/// later, and targetActivate is notified both times.
	/// </summary>
	IEnumerator doSwitch(){
		if(switchState){
			yield return new WaitForSeconds(switchDelay);
			if(isActive){
				isActive = false;
			}else{
				isActive = true;
			}
			if(target){
				target.SetActive(isActive);
			}
			activateTargets();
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

	public void checkActivation(GameObject other){
		// Uses SendMessage without DontRequireReceiver, so the asking object needs a
		// receiveActivations method.
		other.SendMessage("receiveActivations", isActive);
	}

	IEnumerator setupActivations(){
		// Starts as true; any required object that replies false through receiveActivations leaves
		// it false for this round.
		allActive = true;
		for(int x = 0;x<requiredActivations.Length;x++){
			requiredActivations[x].SendMessage("checkActivation", this.gameObject, SendMessageOptions.DontRequireReceiver);
			yield return new WaitForEndOfFrame();
		}
		StartCoroutine(waitForActivations());
	}

	public void receiveActivations(bool t){
		if(allActive){
			allActive = t;
		}
	}

	IEnumerator waitForActivations(){
		yield return new WaitForSeconds(0.1f);
		if(allActive && !alreadyUsed){
			StartCoroutine(doDelay());
		}
	}

}
