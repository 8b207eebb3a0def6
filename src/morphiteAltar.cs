/*
 * Altar that reacts when a Morphite-tagged collider enters its trigger. It gives the pickup a
 * target position and a reference to itself, then broadcasts callEvent once to each event target.
 */
using UnityEngine;

public class morphiteAltar : MonoBehaviour {
	
	public Transform morphiteTargetPos;
	public GameObject weapon;
	public GameObject cutsceneTrigger;
	public GameObject[] eventTargets;

	bool used;

	public bool useTrigger = true;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter (Collider other) {
		if (useTrigger) {
			if (other.tag == "Morphite") {
				other.GetComponent<morphitePickup>().setSpecialTarget(morphiteTargetPos, this);
				doActivation();
			}
		}
	}

	public void doActivation () {
		if (!used) {
			used = true;
			for (int i = 0; i < eventTargets.Length; i ++) {
				eventTargets[i].BroadcastMessage("callEvent",SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Called back by the pickup after its explosion. Enables the cutscene trigger and the weapon
	/// when they are assigned.
	/// </summary>
	public void activateWeapon () {
		if (cutsceneTrigger) {
			cutsceneTrigger.SetActive(true);
		}
		if (weapon) {
			weapon.SetActive(true);
		}
	}
}
