/*
 * Switches the weather and the player's tunnel flag when the player crosses an entrance or exit
 * trigger. The weather always follows the trigger type. inTunnel is only set true at an entrance
 * while in morphite form, and it is cleared in every other case.
 */
using UnityEngine;

public class tunnelTrigger : MonoBehaviour{
	public tTriggerType tunnelTriggerType;

	public bool forceExitForm;

	void Start () {
	
	}
	
	void Update () {
	
	}

	void OnTriggerEnter(Collider other){
		if (other.tag == "Player") {

				checkWeather ();

				if(playerControls.player.GetComponent<playerControls>().morphiteForm){
					if (tunnelTriggerType == tTriggerType.entrance) {
					playerControls.inTunnel = true;
				}

				if (tunnelTriggerType == tTriggerType.exit) {
					playerControls.inTunnel = false;
				}
			} else {
				playerControls.inTunnel = false;
			}

				// Runs after the tunnel flag is set, so that flag reflects the form the player had
				// on entry.
				if (forceExitForm) {
	                playerControls.player.GetComponent<playerControls>().setMorphiteFormState(false);
				}
			}
	}

	public void checkWeather(){
		if (tunnelTriggerType == tTriggerType.exit) {
			weatherManager.weatherSys.turnOnWeather ();	
		}

		if (tunnelTriggerType == tTriggerType.entrance) {
			weatherManager.weatherSys.turnOffWeather ();
		}
	}

	[System.Serializable]
	public enum tTriggerType{
		entrance,exit
	}

}
