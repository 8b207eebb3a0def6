/*
 * Inventory page that lists the weapons, highlights the selected slot and shows its description,
 * owned upgrade tiers, model and ammo. updateButton changes the selection and redraws every slot.
 * clickedEquip turns the selected slot into a playerWeapons call and closes the inventory. Both
 * share currentNum. OnEnable selects slot 0 and chooses which equip label and button group to use
 * for the scene and controller type. Outside the starmap, Update also equips on the Rewired Action
 * button.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class weaponsPage : MonoBehaviour {
	public Text panelTitle;
	public Text panelDescription;
	public Text upgradeTitle;
	public Text[] upgrades;
	public playerWeapons pWeapons;
	public Color activeColor = Color.white;
	public Color inactiveColor = Color.white;

	public Text equipText;

	public weapon[] weapons;
	/// <summary>
	/// An empty unlockPref means the weapon is always unlocked; otherwise it is unlocked when the
	/// saved int for that key is above 0. A quantityLimit above 0 shows saved ammo against
	/// capacity, and 0 or less shows "Infinite".
	/// </summary>
	[System.Serializable] public class weapon{
		public string weaponName;
		public int weaponId;
		public Text weaponTitle;
		public Text quantityText;
		public string description;
		public GameObject model;

		public int quantityLimit;
		public string unlockPref;
		public string quantityPref;
		public string capacityPref;
		public upgrade[] upgrades;
		public Image buttonIcon;
		internal int ammoQuantity;
	}
	/// <summary>
	/// upgradePref holds the saved tier, where 0 means not owned. Only upgrades with an
	/// upgradeLimit above 1 get a roman numeral after their name.
	/// </summary>
	[System.Serializable] public class upgrade{
		public string upgradeName;
		public string upgradePref;
		public int upgradeLimit;
	}

	/// <summary>
	/// Index into weapons of the selected slot. It starts at 0, so the first OnEnable plays no
	/// click sound.
	/// </summary>
	private int currentNum;
	public AudioClip clickSound;


	[Header("Platform specific")]
	public GameObject controllerEquipGrp;
	public Text controllerEquipText;
	public GameObject pcAndTouchEquipGrp;
	public Text pcAndTouchEquipText;

	public GameObject starmapBottomLine;

	/// <summary>
	/// updateButton(0) runs before equipText is chosen below, so its Equip/Summon label goes to
	/// whichever Text equipText referred to at that moment.
	/// </summary>
	void OnEnable(){
		updateButton(0);
		
		// In the starmap both equip button groups are hidden and equipping happens only through
		// clickedEquip being called directly, since Update skips the Action button there.
		if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "starmap")
		{
			if(starmapBottomLine != null)
            {
				starmapBottomLine.SetActive(true);
            }
			controllerEquipGrp.SetActive(false);
			pcAndTouchEquipGrp.SetActive(false);
			equipText = controllerEquipText;
		}
		else
        {
			if (starmapBottomLine != null)
            {
				starmapBottomLine.SetActive(false);
			}

			// Change display of button between platforms
			if (controllerTypeManager.controllerType == controllerTypeManager.controllerTypes.controller)
            {
				controllerEquipGrp.SetActive(true);
				pcAndTouchEquipGrp.SetActive(false);
				equipText = controllerEquipText;
            }
			else
            {
				controllerEquipGrp.SetActive(false);
				pcAndTouchEquipGrp.SetActive(true);
				equipText = pcAndTouchEquipText;
			}
        }
	}

	void Update()
	{	// If not in starmap, then equip with button pressing
		// GetButtonDown is true only on the frame the button is pressed, so one press equips once.
		if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "starmap" && ReInput.isReady)
		{
			Player myPlayer = ReInput.players.GetPlayer(0);
			if (myPlayer.GetButtonDown("Action"))
			{
				clickedEquip();
			}
		}
	}

	/// <summary>
	/// Choosing a locked slot returns before anything changes, so the previous selection stays. The
	/// click sound plays only when the selection actually changes.
	/// </summary>
	public void updateButton(int num){
		if (weapons[num].unlockPref != string.Empty){
			if ( saveManager.GetInt(weapons[num].unlockPref) == 0){
				//do nothing, essentially blocking off this option
				return;
			}
		}

		if (num != currentNum){
			GetComponent<AudioSource>().PlayOneShot(clickSound);
		}
	
		currentNum = num;

		//update all the colors
		for (int i = 0; i < weapons.Length; i++){
			if (i == num){

				//Update the colors
				weapons[i].weaponTitle.color = new Vector4(0, .5f, 1, 1);
				weapons[i].quantityText.color = new Vector4(0, .5f, 1, 1);

				//Update Weapon title
				weapons[i].weaponTitle.text = weapons[i].weaponName;

				if(currentNum == 4) // Pugglepack is at slot 4 (including 0)
                {
					equipText.text = "Summon";
				}
				else
                {
					equipText.text = "Equip";
				}

				//update panel
				panelTitle.text = string.Empty;
				panelDescription.text = weapons[i].description;

				// Upgrade text j is filled from the weapon's j-th upgrade. Text slots beyond the
				// weapon's upgrade count are disabled.
				if ( weapons[i].upgrades.Length > 0){
					upgradeTitle.enabled = true;
					for (int j = 0; j < upgrades.Length; j++){
						upgrades[j].text = string.Empty;
						if (j < weapons[i].upgrades.Length){
							upgrades[j].enabled = true;
							string[] upgradeTiers = {" I", " II", " III", " IV", " V" };
							string upgradeValue = string.Empty;
							int upgradeCheck = saveManager.GetInt(weapons[i].upgrades[j].upgradePref);
							if (upgradeCheck > 0){
								if (weapons[i].upgrades[j].upgradeLimit > 1){
									// For example, a saved value of 2 with an upgradeLimit of 3
									// shows the name followed by " II". The tier array has five
									// entries, so only saved values 1–5 have a numeral.
									upgradeValue = upgradeTiers[upgradeCheck -1];
								}
								upgrades[j].color = Color.white;
							}
							else {
								// Upgrades not yet owned show at quarter opacity.
								upgrades[j].color = new Vector4(1, 1, 1, .25f);
							}
							upgrades[j].text = weapons[i].upgrades[j].upgradeName + upgradeValue;
						}
						else {
							upgrades[j].enabled = false;
						}
					}
				}
				else {
					upgradeTitle.enabled = false;
					for (int j = 0; j < upgrades.Length; j++){
						upgrades[j].enabled = false;
					}
				}

				if (weapons[i].model){
					weapons[i].model.SetActive(true);
				}
			}
			else {
				
				// Every slot other than the selected one is drawn here. Unlocked slots show their
				// name in white with their icon, and locked ones show "???" in gray and hide the
				// icon.
				if ( saveManager.GetInt(weapons[i].unlockPref) > 0 || weapons[i].unlockPref == string.Empty){
					weapons[i].weaponTitle.color = Color.white;
					weapons[i].quantityText.color = Color.white;
					weapons[i].weaponTitle.text = weapons[i].weaponName;

					if (weapons[i].buttonIcon){
						weapons[i].buttonIcon.enabled = true;
					}
				}
				else {
					//set the title to a locked version of the title
					weapons[i].weaponTitle.color = Color.gray;
					weapons[i].quantityText.color = Color.gray;
					weapons[i].weaponTitle.text = "???";

					if (weapons[i].buttonIcon){
						weapons[i].buttonIcon.enabled = false;
					}
				}

				// Hiding the model of every other slot leaves only the selected weapon's model
				// showing.
				if (weapons[i].model){
					weapons[i].model.SetActive(false);
				}

			}


			// This runs for every slot, the selected one included. For example, saved ammo 12 with
			// capacity 20 reads "Ammo: 12/20", and locked slots get no text.
			if ( saveManager.GetInt(weapons[i].unlockPref) > 0 || weapons[i].unlockPref == string.Empty){
				if (weapons[i].quantityLimit > 0){
					weapons[i].quantityText.text = "Ammo: " + saveManager.GetInt(weapons[i].quantityPref) + "/" + playerWeapons.manager.getCapacity(weapons[i].weaponId).ToString();
				}
				else {
					weapons[i].quantityText.text = "Infinite";
				}	
			}
			else {
				weapons[i].quantityText.text = string.Empty;
			}
		}
	}

	/// <summary>
	/// Slot numbers do not match weapon numbers. Slots 1 and 2 go to weapons 2 and 1, slot 4 spawns
	/// puggles, slots 5–7 go to weapons 4–6, and slots 8 and 9 go to weapons 8 and 7. Any other
	/// index switches nothing.
	/// </summary>
	public void clickedEquip(){
		Debug.Log("Clicked Equip! Should have switched to: " + weapons[currentNum].weaponName);
		if (currentNum == 0){
			pWeapons.switchToWeapon(0);
		}
		if (currentNum == 1){
			pWeapons.switchToWeapon(2);
		}
		if (currentNum == 2){
			pWeapons.switchToWeapon(1);
		}
		if (currentNum == 3){
			pWeapons.switchToWeapon(3);
		}
		if (currentNum == 4){
			pWeapons.spawnPuggles();
		}
		if (currentNum == 5){
			pWeapons.switchToWeapon(4);
		}
		if (currentNum == 6){
			pWeapons.switchToWeapon(5);
		}
		if (currentNum == 7){
			pWeapons.switchToWeapon(6);
		}
		if (currentNum == 8){
			pWeapons.switchToWeapon(8);
		}
		if (currentNum == 9){
			pWeapons.switchToWeapon(7);
		}

		// The inventory is closed after every call, even when no slot matched.
		uiManager.manager.turnOffInventory(true);
	}
}
