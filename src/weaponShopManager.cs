/*
 * Weapon shop stand that the player opens by walking into its trigger and closes with Escape.
 * Opening freezes movement, gravity and aiming, holsters and pauses the weapons, plays a talk
 * animation for two seconds and opens the shop UI after one second. playerTarget holds the
 * player's transform while the shop is open. Update turns the player toward lookTarget and levels
 * the camera for as long as it is set. Closing reverses each player change, closes the UI and
 * clears playerTarget.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class weaponShopManager : MonoBehaviour {
	public Transform lookTarget;
	public Animator animator;
	public string animParameter = "talk";
	public WeaponShopUI.shopTypes shopType;

	private Transform playerTarget;
	public float lookSpeed = 4f;

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// The look point moves only part of the way from one unit ahead of the player toward
		// lookTarget, with its height held at the player's own height. This turns the player
		// gradually around the vertical axis, while the camera's local rotation eases back to
		// level.
		if (playerTarget){
			playerTarget.LookAt(Vector3.Lerp(playerTarget.position + playerTarget.forward, new Vector3(lookTarget.position.x, playerTarget.position.y, lookTarget.position.z), Time.deltaTime * lookSpeed));
			playerControls.player.GetComponent<playerControls>().cam.localRotation = Quaternion.Lerp(playerControls.player.GetComponent<playerControls>().cam.localRotation , Quaternion.identity, Time.deltaTime * lookSpeed);
		}

		// Escape is read through the legacy Input class here, not through Rewired.
		if (playerTarget && Input.GetKeyDown(KeyCode.Escape))
			deactivateShop();
	}

	void OnTriggerEnter (Collider other){
		if (other.tag == "Player"){
			activateShop();
		}
	}

	public void activateShop(){
		// A player in a vehicle cannot open the shop, and nothing is changed.
		if (playerControls.player.GetComponent<playerControls>().inVehicle){
			return;
		}
		
		if (animator){
			StartCoroutine(doAnimation());
		}

		playerControls.player.GetComponent<playerControls>().playerCanMove(false);
		playerControls.player.GetComponent<playerControls>().setGravityState(false);
		playerControls.player.GetComponent<playerControls>().playerCanAim(false);
		// Setting this marks the shop as open for Update.
		playerTarget = playerControls.player.transform;
		
		// The UI opens one second later, after the player has started turning.
		StartCoroutine(delayOpenUI(1f));

		if (playerControls.player){
			playerControls.player.GetComponent<playerWeapons>().setPause(true);
			playerControls.player.GetComponent<playerWeapons>().holsterWeapon();
		}
	}

	public void deactivateShop(){

		// Closing the UI also goes through a coroutine, but with no delay.
		StartCoroutine(delayCloseUI(0f));

		playerControls.player.GetComponent<playerControls>().playerCanMove(true);
		playerControls.player.GetComponent<playerControls>().setGravityState(true);
		playerControls.player.GetComponent<playerControls>().playerCanAim(true);
		// Sends updateUpgrade to every component under the player, with no error if nothing
		// receives it.
		playerControls.player.BroadcastMessage("updateUpgrade", SendMessageOptions.DontRequireReceiver);
		playerTarget = null;
		
		if (playerControls.player){
			playerControls.player.GetComponent<playerWeapons>().setPause(false);
			playerControls.player.GetComponent<playerWeapons>().unholsterWeapon();
		}
	}

	IEnumerator delayOpenUI(float delay){
		yield return new WaitForSeconds(delay);
		WeaponShopUI.ui.openUpgradeMenu( gameObject, shopType);
	}

	IEnumerator delayCloseUI(float delay){
		yield return new WaitForSeconds(delay);
		WeaponShopUI.ui.closeUpgradeMenu();
	}

	/// <summary>
	/// The animator's talk flag stays true for two seconds, then goes false.
	/// </summary>
	IEnumerator doAnimation(){
		animator.SetBool(animParameter, true);
		yield return new WaitForSeconds(2f);
		animator.SetBool(animParameter, false);
	}
}
