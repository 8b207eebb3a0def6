/*
 * Drives the conversion chamber's on-screen menu, which moves between a choose page and an upgrade
 * page. activateChamber hides the player UI, records the chamber object and opens the choose page.
 * selectedType records whether visor, armor or boots was picked, passes the index to the upgrade
 * component and opens the upgrade page. Cancel input steps back from the upgrade page to the
 * choose page, and from there closes the menu. closeChamberUI and upgradeThenLeave both clear the
 * flags, hide the pages and call back into the chamber object, but only upgradeThenLeave turns the
 * player UI back on here.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Rewired;

public class chamberUI : MonoBehaviour {

	/// <summary>
	/// Empty means the menu is closed; "choose" and "upgrade" name the open page, and Update's
	/// cancel handling branches on these values.
	/// </summary>
	private string activePage = "";
	private Player player;
	private GameObject targetChamber;

	public static chamberUI ui;

	public GameObject choosePage, upgradePage, title, close;
	public Image[] buttonOutlines;
	public Text[] buttonTexts;

	private bool usingBoots = false;
	private bool usingVisor = false;
	private bool usingArmor = false;
	private bool usingChamber = false;
	private bool usingMouse = false;

	public Image bg;
	public Text uiTitle;

	public chamberUpgrade upgrade;

	public Canvas playerUI;

	public AudioClip chooseSound;

	// Use this for initialization
	void Start () {
		
		//initialize the singleton
		if (!ui) {
			ui = this;
		}

		// Hides every page at startup without sound; because this calls selectedType(-1),
		// upgrade.setType receives -1 before any chamber is used.
		closeChamberUI (false);

		// The player is fetched only here, so if Rewired is not ready at Start, player stays null
		// and Update ignores all input.
		if (ReInput.isReady)
			player = ReInput.players.GetPlayer (0);

	}
	
	// Update is called once per frame
	void Update () {
		
		if (player != null) {
			if (player.GetButtonDown ("Cancel") || player.GetButtonDown ("UICancel")) {
				if (activePage != "") {

					if (activePage != "choose") {
						openChoosePage ();
					} else {
						closeChamberUI (true);
					}

				}
			}

			// The first mouse movement while the chamber is open turns on the mouse manager's
			// override once, until closeChamberUI or upgradeThenLeave resets usingMouse.
			if (usingChamber && !usingMouse) {

				float mouseXAxis = Input.GetAxis ("Mouse X");
				float mouseYAxis = Input.GetAxis ("Mouse Y");
				if ((mouseXAxis != 0f) || (mouseYAxis != 0f)) {

					usingMouse = true;
					mouseManager.manager.setOverrideState (true);

				}
			}

		}
	}

	public void confirmSelection(){

		if (usingBoots || usingVisor || usingArmor) {
			openUpgradePage ();
		}

	}

	/// <summary>
	/// 0, 1 and 2 pick visor, armor and boots; -1 clears all three without opening a page. Any
	/// other value still reaches upgrade.setType and opens the upgrade page.
	/// </summary>
	public void selectedType(int num) {

		upgrade.setType (num);

		if (num == 0) {
			usingVisor = true;
			usingArmor = false;
			usingBoots = false;

			uiTitle.text = "VISOR UPGRADES";
		}

		if (num == 1) {
			usingVisor = false;
			usingArmor = true;
			usingBoots = false;

			uiTitle.text = "ARMOR UPGRADES";
		}

		if (num == 2) {
			usingVisor = false;
			usingArmor = false;
			usingBoots = true;

			uiTitle.text = "BOOT UPGRADES";
		}

		if (num == -1) {
			usingVisor = false;
			usingArmor = false;
			usingBoots = false;
		}
		if (num != -1) {
			openUpgradePage ();
		}

	}

	public void activateChamber(GameObject chmbr){
		
		playerUI.enabled = false;

		targetChamber = chmbr;

		title.SetActive (true);
		close.SetActive (true);

		openChoosePage ();

		usingBoots = false;
		usingVisor = false;
		usingArmor = false;

		usingChamber = true;
	}

	public void openChoosePage(){
		
		activePage = "choose";
		uiTitle.text = "CONVERSION CHAMBER";
		choosePage.SetActive (true);
		upgradePage.SetActive (false);
		bg.enabled = true;

		this.GetComponent<AudioSource> ().PlayOneShot (chooseSound);
	}

	public void openUpgradePage(){
		
		activePage = "upgrade";

		choosePage.SetActive (false);
		upgradePage.SetActive (true);
		bg.enabled = true;

		this.GetComponent<AudioSource> ().PlayOneShot (chooseSound);
	}

	public void closeChamberUI(bool useSound){
		activePage = "";

		if (mouseManager.manager) {
			mouseManager.manager.setOverrideState (false);
		}
		usingMouse = false;

		if (useSound)
			sfxManager.sfx.PlayOneShotName ("uiSelect");


		selectedType (-1);

		bg.enabled = false;
		choosePage.SetActive (false);
		upgradePage.SetActive (false);

		title.SetActive (false);
		close.SetActive (false);

		if (targetChamber) {
			targetChamber.GetComponent<conversionChamber> ().deactivateChamber ();
		}

		usingChamber = false;


	}

	public void upgradeThenLeave(){
		activePage = "";
		// targetChamber must already have been set by activateChamber; unlike closeChamberUI, this
		// line does not check it for null.
		targetChamber.GetComponent<conversionChamber> ().upgradeThenLeave ();
		selectedType (-1);

		bg.enabled = false;
		choosePage.SetActive (false);
		upgradePage.SetActive (false);
		title.SetActive (false);
		close.SetActive (false);

		playerUI.enabled = true;

		usingChamber = false;
		usingMouse = false;
	}

	IEnumerator delayUI(){

		yield return new WaitForSeconds (6.1f);

		playerUI.enabled = true;
	}

}
