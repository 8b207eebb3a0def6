using UnityEngine;

/// <summary>
/// A resource trader on foot: walking up to it opens the trading menu (traderUI) with the player
/// held still; closing the menu calls deactivateShop, which gives the player back control.
/// </summary>
public class resourceShopManager : MonoBehaviour {

	void OnTriggerEnter (Collider other) {
		if (other.tag == "Player" && !traderUI.usingMenu) {
			setPlayerState(false);
			traderUI.ui.openShop(gameObject);
		}
	}

	public void deactivateShop () {
		setPlayerState(true);
	}

	void setPlayerState (bool state) {
		playerControls controls = playerControls.player.GetComponent<playerControls>();
		controls.playerCanMove(state);
		controls.setGravityState(state);
		controls.playerCanAim(state);
		playerControls.player.GetComponent<playerWeapons>().setPause(!state);
		if (state) {
			playerControls.player.GetComponent<playerWeapons>().unholsterWeapon();
		}
		else {
			playerControls.player.GetComponent<playerWeapons>().holsterWeapon();
		}
	}
}
