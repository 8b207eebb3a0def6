/*
 * Passes water contact on to a vehicle. floatAbove triggers report entering and leaving water,
 * while destroy triggers report the vehicle destroyed and then remove themselves.
 */
using UnityEngine;

public class vehicleWaterTrigger : MonoBehaviour{

[System.Serializable]
public enum interactionTypes{floatAbove,destroy};

public basicVehicle targetVehicle;

public interactionTypes interactionType;

	void Start () {		
		// Falls back to the parent's basicVehicle and deletes this trigger object if there is
		// none.
		if (!targetVehicle) {
	    	targetVehicle = transform.parent.GetComponent<basicVehicle>();

			if (!targetVehicle) {
        		Destroy (this.gameObject);
			}
		}
	}

	void OnTriggerEnter(Collider other){
		if (other.tag == "Water") {
			if (interactionType == interactionTypes.floatAbove) {
				targetVehicle.enteredWater ();
			}

			if (interactionType == interactionTypes.destroy) {
				targetVehicle.vehicleDestroyed();
				// Removing the trigger object keeps the destroy event from firing a second time.
				Destroy(this.gameObject);
			}
		}
	}

	void OnTriggerExit(Collider other){
		if (other.tag == "Water") {
			if (interactionType == interactionTypes.floatAbove) {
					targetVehicle.exitedWater ();
				}

		}
	}
}
