/*
 * On the player's first entry, freezes movement, sends the morphite pickup to its target point and
 * activates the altar. Movement returns in one of two ways. With a dialogue object, it is shown
 * after dialogueDelay and sent forceStartDialogue, and movement returns when finishedDialogue is
 * called. Without one, movement returns after a fixed 5 seconds.
 */
using UnityEngine;
using System.Collections;

public class weaponAltarTrigger : MonoBehaviour{
public morphitePickup morphite;
public Transform morphiteTarget;

public morphiteAltar altar;


public GameObject dialogueObject;
public float dialogueDelay;

bool used = false;

public bool stopPlayer = true;

	void Start () {
	
	}
	
	void Update () {
	
	}

	void OnTriggerEnter(Collider other){
		// used is set before the stopPlayer check, so with stopPlayer off the trigger is spent
		// without activating anything.
		if (other.tag == "Player" && !used) {
			used = true;
			if (stopPlayer) {
				setPlayerMove (false);
				doActivation ();
			}
		}
	}

	void doActivation(){
		morphite.setSpecialTarget (morphiteTarget, null);
		altar.doActivation ();

		if (dialogueObject) {
			StartCoroutine (activateDialogue ());
		} else {
			StartCoroutine (delayFinish ());
		}


	}

	IEnumerator delayFinish(){
		yield return new WaitForSeconds (5);
		doFinish ();
	}

	IEnumerator activateDialogue(){
		yield return new WaitForSeconds (dialogueDelay);
		dialogueObject.SetActive (true);
		dialogueObject.BroadcastMessage ("forceStartDialogue", SendMessageOptions.DontRequireReceiver);
	}

	void setPlayerMove(bool state){
        Debug.Log("Set player movement to: " + state);

		playerControls.player.GetComponent<playerControls>().playerCanMove(state);
	}

	public void finishedDialogue(){
		doFinish ();
	}

	void doFinish(){
		setPlayerMove (true);
	}
}
