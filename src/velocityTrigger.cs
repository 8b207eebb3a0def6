/*
 * Passes a velocity toward the dir transform to anything that enters its box, using broadcast
 * messages that receivers may ignore. The trigger is switched off by shrinking the collider to
 * zero size rather than disabling it.
 */
using UnityEngine;

public class velocityTrigger : MonoBehaviour{
public bool update = false;
public bool fixedUpdate = false;

public Transform dir;
Vector3 vel = Vector3.zero;

public float strength = 4;

public bool activeOnStart = true;

	void Start () {
		BoxCollider myC = GetComponent<BoxCollider>();

		if (myC) {
		origScale = myC.size;
		}

		setScaleState (activeOnStart);
	}

Vector3 origScale;

	void FixedUpdate () {

		// The magnitude is strength unless dir sits at this position; with dir 3 units above and
		// strength 4, vel is (0,4,0). It stays zero until the first physics step.
		vel = (dir.position - transform.position).normalized * strength;

	}

	void OnTriggerEnter(Collider other){
		other.transform.BroadcastMessage ("enteredVelocityTrigger", vel, SendMessageOptions.DontRequireReceiver);
	}


	void OnTriggerExit(Collider other){
		other.transform.BroadcastMessage ("exitedVelocityTrigger",SendMessageOptions.DontRequireReceiver);
	}

	void OnDisable(){
	}

	/// <summary>
	/// Restores the size captured in Start, so calling this with true before Start sets a zero
	/// size.
	/// </summary>
	public void setScaleState(bool state){
        BoxCollider myC = GetComponent<BoxCollider>();

		if (myC) {
			if (state) {
				myC.size = origScale;
			} else {
				myC.size = Vector3.zero;
			}
		}
	}
}
