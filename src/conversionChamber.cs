using UnityEngine;
using System.Collections;

/// <summary>
/// The suit conversion chamber: stepping in opens the chamber screen (chamberUI) with the player
/// held still. Closing the screen lets the player go; buying an upgrade plays the chamber's upgrade
/// animation first, then lets the player go with the new upgrade applied.
/// </summary>
public class conversionChamber : MonoBehaviour {

	public Animator animator;
	public string upgradeParameter = "upgrade";
	public float upgradeTime = 6f;

	bool inUse;

	void OnTriggerEnter (Collider other) {
		if (other.tag == "Player" && !inUse) {
			inUse = true;
			setPlayerState(false);
			chamberUI.ui.activateChamber(gameObject);
		}
	}

	public void deactivateChamber () {
		if (!inUse) return;
		inUse = false;
		setPlayerState(true);
	}

	public void upgradeThenLeave () {
		StartCoroutine(doUpgrade());
	}

	IEnumerator doUpgrade () {
		if (animator) animator.SetBool(upgradeParameter, true);
		yield return new WaitForSeconds(upgradeTime);
		if (animator) animator.SetBool(upgradeParameter, false);
		deactivateChamber();
	}

	void setPlayerState (bool state) {
		playerControls controls = playerControls.player.GetComponent<playerControls>();
		controls.playerCanMove(state);
		controls.setGravityState(state);
		controls.playerCanAim(state);
		playerControls.player.GetComponent<playerWeapons>().setPause(!state);
		if (state) {
			playerControls.player.GetComponent<playerWeapons>().unholsterWeapon();
			// Upgrades bought here change what the player's components read.
			playerControls.player.BroadcastMessage("updateUpgrade", SendMessageOptions.DontRequireReceiver);
		}
		else {
			playerControls.player.GetComponent<playerWeapons>().holsterWeapon();
		}
	}
}
