/*
 * Drives a weapon upgrade screen where each purchase costs chunks plus two named resources.
 * OnEnable counts unlocked weapons with unlockedThrough and builds the page. The arrows and
 * PageLeft/PageRight move between unlocked weapons, and refreshPage packs the current weapon's
 * still-buyable upgrades into slots. selectedUpgrade computes and caches the three prices, checks
 * the player's stock and sets targets for two progress bars that Update animates. confirmUpgrade
 * spends the cached amounts, raises the saved level and reselects the slot; levels, unlock flags
 * and stocks are saveManager integers.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Rewired;

public class upgradeWeapon : MonoBehaviour {
	
	public Text weaponTitle;
	
	public GameObject leftWeaponArrow;
	public GameObject rightWeaponArrow;
		
	public Text available;
	
	public slot[] upgradeSlots;

	public Text requiredTitle;
	
	public Text[] requiredResources;
	public Text notEnough;
	
	public weaponUpgrade[] weaponUpgrades;
	
	public Text costText;
	public GameObject upgradeButton;
	public AudioClip upgradeSound;
	
	public RectTransform resource1Bar;
	public RectTransform resource2Bar;
	/// <summary>
	/// Fill targets for the two resource bars, 0 to 100; Update eases the bar widths toward them.
	/// </summary>
	float r1Percent = 100 ;
	float r2Percent = 100;
	/// <summary>
	/// Picks shared price tables for multi-level upgrades; getResourceTier and getPriceTier define
	/// tables for tier1 to tier3.
	/// </summary>
	public enum priceTier {
		none,
		tier1,
		tier2,
		tier3
	}

	public Button leftArrowButton;
    public Button rightArrowButton;
    public Button backButton;
	
	int curWeapon;
	
	int curUpgrade;
	
	/// <summary>
	/// Number of unlocked weapons, from unlockedThrough over the whole array.
	/// </summary>
	int totalUpgradable;
	
	bool canUpgrade;
	
	/// <summary>
	/// Prices cached by selectedUpgrade and spent by confirmUpgrade.
	/// </summary>
	int curRes1;
	int curRes2;
	int curCost;

	/// <summary>
	/// Becomes true on stick or d-pad input in Update and false in OnDisable; it gates every
	/// automatic focus change on this screen.
	/// </summary>
	bool usingController;
	Player player;
	bool checkArrow;
	bool reselectUpgrade;
	
	[System.Serializable]
	public class weaponUpgrade {
		public string weaponName;
		
		public GameObject model;
		public string unlockPref;
		
		public upgrade[] upgrades;
	}
	
	[System.Serializable]
	public class upgrade {
		public string upgradeName;
		public string upgradeDescription;
		public Sprite upgradeIcon;
		
		public string upgradePref;
		public int upgradeLimit;
		
		//Resources
		public string resource1Name;
		public int resource1Quantity;
		
		public string resource2Name;
		public int resource2Quantity;

		//Purchase price
		public int chunkCost;
		
		//Reloads ammo type
		public string ammoPref;
		
		//Price tiers adjust all resource values to one sheet
		public priceTier tier;
	}
	
	[System.Serializable]
	public class slot {
		public Image upgradeSlot;
		
		/// <summary>
		/// Assigned by refreshPage; null marks an empty slot.
		/// </summary>
		internal upgrade curUpgrade;
	}
	
	void OnEnable () {
		totalUpgradable = unlockedThrough(weaponUpgrades.Length - 1);
		
		curWeapon = 0;
		refreshPage();
		
		if(ReInput.isReady){player = ReInput.players.GetPlayer(0);}
	}
	
	void Update () {

		//Refreshes upgrade resource bars.
		resource1Bar.sizeDelta = Vector2.Lerp(resource1Bar.sizeDelta, 
		new Vector2(r1Percent * 0.34f, 100), Time.deltaTime * 6);
		resource2Bar.sizeDelta = Vector2.Lerp(resource2Bar.sizeDelta, 
		new Vector2(r2Percent * 0.34f, 100), Time.deltaTime * 6);

		// player is fetched lazily once Rewired is ready.
		if (player != null) {
			// A stick pushed beyond half deflection, or any d-pad press, switches to controller
			// mode.
			if(player.GetAxis("MoveHorizontal") > 0.5f || player.GetAxis("MoveHorizontal") < -0.5f ||
				player.GetAxis("MoveVertical") > 0.5f || player.GetAxis("MoveVertical") < -0.5f){
				usingController = true;
			}
			if(player.GetButtonDown("DpadLeft") || player.GetButtonDown("DpadRight") || player.GetButtonDown("DpadUp") || player.GetButtonDown("DpadDown")){
				usingController = true;
			}

			if (player.GetButtonDown ("PageLeft")) {
				if (curWeapon > 0) {
					doLeftArrow ();
					// After paging, focus goes to the arrow still shown: the right one at the
					// first weapon, otherwise the left one.
					if (curWeapon == 0) {
						rightArrowButton.Select ();
					}
					else {
						leftArrowButton.Select ();
					}
				}
			} else if (player.GetButtonDown ("PageRight")) {
				if (curWeapon < (weaponUpgrades.Length - 1)) {
					doRightArrow ();
					if (curWeapon == (weaponUpgrades.Length - 1)) {
						leftArrowButton.Select ();
					}
					else {
						rightArrowButton.Select ();
					}
				}
			}
		} else {
			if (ReInput.isReady) {
				player = ReInput.players.GetPlayer (0);
			}
		}
	}

	void OnDisable () {
		usingController = false;
	}

	//Refreshes resource bar
	void refreshAmountBars () {
		// Collapsing both bars to zero makes Update grow them back to the new targets, so they
		// animate from empty on each selection.
		resource1Bar.sizeDelta = new Vector2 (0, 100);
		resource2Bar.sizeDelta = new Vector2(0, 100);
	}
	
	public void doLeftArrow () {
		int nextWeap = curWeapon;
		bool soundWeap = false;
		checkArrow = true;
		// The sound plays before the search, even when no unlocked weapon is found and the page
		// stays put.
		sfxManager.sfx.PlayOneShotName("uiDownArrow");
		
		if(curWeapon > 0){
			// Walks down to the nearest unlocked weapon; if index 0 is reached and still locked,
			// curWeapon is left unchanged.
			while(!soundWeap){
				nextWeap --;
				if(saveManager.GetInt(weaponUpgrades[nextWeap].unlockPref) > 0 ||
					weaponUpgrades[nextWeap].unlockPref == string.Empty){
					soundWeap = true;
				}
				if(!soundWeap && nextWeap == 0){ return; }
			}
			curWeapon = nextWeap;
			refreshPage();
		}else{
			
		}
	}
	
	public void doRightArrow () {
		int nextWeap = curWeapon;
		bool soundWeap = false;
		checkArrow = true;
		sfxManager.sfx.PlayOneShotName("uiUpArrow");
		
		if(curWeapon < (weaponUpgrades.Length - 1)){
			// Walks up to the nearest unlocked weapon, giving up at the last index.
			while(!soundWeap){
				nextWeap ++;
				if(saveManager.GetInt(weaponUpgrades[nextWeap].unlockPref) > 0 ||
					weaponUpgrades[nextWeap].unlockPref == string.Empty){
					soundWeap = true;
				}
				if(!soundWeap && nextWeap == (weaponUpgrades.Length - 1)){ return; }
			}
			
			curWeapon = nextWeap;
			refreshPage();
		}else{
			
		}
	}
	
	void refreshPage () {
		for(int i = 0; i < weaponUpgrades.Length; i ++){
			
			if(i == curWeapon){
				if(saveManager.GetInt(weaponUpgrades[i].unlockPref) > 0 || 
					weaponUpgrades[i].unlockPref == string.Empty){
					
					if(weaponUpgrades[i].model){ weaponUpgrades[i].model.SetActive(true); }						
					weaponTitle.text = weaponUpgrades[i].weaponName;
					int curSlot = 0;
					
					// Upgrades below their limit or at level 0 fill slots from slot 0 upward.
					// Because curSlot never exceeds s, each slot written here was already cleared
					// earlier in the pass.
					for(int s = 0; s < upgradeSlots.Length; s ++){
						upgradeSlots[s].upgradeSlot.color = Color.clear;
						
						upgradeSlots[s].curUpgrade = null;
						if(s < weaponUpgrades[i].upgrades.Length){
							if(saveManager.GetInt(weaponUpgrades[i].upgrades[s].upgradePref) < 
								weaponUpgrades[i].upgrades[s].upgradeLimit ||
									saveManager.GetInt(weaponUpgrades[i].upgrades[s].upgradePref) == 0){
								upgradeSlots[curSlot].upgradeSlot.color = Color.white;	
								upgradeSlots[curSlot].upgradeSlot.sprite = weaponUpgrades[i].upgrades[s].upgradeIcon;
								upgradeSlots[curSlot].curUpgrade = weaponUpgrades[i].upgrades[s];
								curSlot++;
							}
						}
					}
				}
			}else{
				if(weaponUpgrades[i].model){ weaponUpgrades[i].model.SetActive(false); }						
			}
		}
		
		refreshArrows();
		clearInfo();
	}
	
	void refreshArrows () {
		if(curWeapon == 0){
			leftWeaponArrow.SetActive(false);
			if(checkArrow){
				StartCoroutine (delaySelectRight ());
			}
		}else{
			leftWeaponArrow.SetActive(true);
		}
		
		if(curWeapon == (weaponUpgrades.Length - 1)){
			if(checkArrow){
				StartCoroutine(delaySelectLeft());
			}
			rightWeaponArrow.SetActive(false);
		}else{
			rightWeaponArrow.SetActive(true);
		}
		
		// totalUpgradable is a count of unlocked weapons, compared with those up to the current one.
		if(unlockedThrough(curWeapon) >= totalUpgradable){
			if(checkArrow){
				StartCoroutine (delaySelectLeft ());
			}
			rightWeaponArrow.SetActive(false);
		}
		checkArrow = false;
	}

	/// <summary>
	/// Counts unlocked weapons from 0 to index, clamped to the array. E.g. with weapons 0, 1 and 3
	/// of four unlocked, totalUpgradable is 3. On weapon 1 the count is 2 and the right arrow
	/// stays; on weapon 3 it is 3 and the arrow hides, as no unlocked weapon lies beyond.
	/// </summary>
	private int unlockedThrough (int index) {
		int count = 0;
		for(int i = 0; i <= index && i < weaponUpgrades.Length; i ++){
			if(saveManager.GetInt (weaponUpgrades[i].unlockPref) > 0 ||
				weaponUpgrades[i].unlockPref == string.Empty){
				count ++;
			}
		}
		return count;
	}

	IEnumerator delaySelectRight () {
		yield return new WaitForSeconds (0.05f);
		if(usingController){rightArrowButton.Select();}
	}
	
	IEnumerator delaySelectLeft () {
		yield return new WaitForSeconds (0.05f);
		if(usingController){leftArrowButton.Select();}
	}

	/// <summary>
	/// Blanks the info panel; the buy button survives only while a purchase is being reselected.
	/// </summary>
	void clearInfo () {
		available.text = "Available upgrades";
		available.color = Color.white;
		requiredResources[0].text = string.Empty;
		requiredResources[1].text = string.Empty;
		costText.text = string.Empty;
		notEnough.enabled = false;
		if(!reselectUpgrade){
			upgradeButton.SetActive(false);
		}
	}
	
	public void selectedUpgrade (int num) {
		// Targets start at 0, so an empty or invalid slot leaves both bars collapsed.
		r1Percent = 0;
		r2Percent = 0;
		canUpgrade = true;
		requiredResources[0].color = Color.white;
		requiredResources[1].color = Color.white;
		costText.color = Color.white;
		
		curUpgrade = num;
		int curUpgWeapon = curWeapon;
		
		if(upgradeSlots[num].curUpgrade == null){
			refreshAmountBars();
			if(usingController){
				backButton.Select();
			}
			upgradeButton.SetActive(false);
			return;
		}

		//Check if upgrade is still available
		if(num >= weaponUpgrades[curUpgWeapon].upgrades.Length){
			refreshAmountBars();
			if(usingController){
				backButton.Select();
			}
			upgradeButton.SetActive(false);
			return; 
		}
		
		// Restores slot colours before the chosen slot is tinted blue.
		for(int i = 0; i < weaponUpgrades[curUpgWeapon].upgrades.Length; i ++){
			if(upgradeSlots[i].curUpgrade != null){
				upgradeSlots[i].upgradeSlot.color = Color.white;	
			}else{
				upgradeSlots[i].upgradeSlot.color = Color.clear;
			}
		}
		sfxManager.sfx.PlayOneShotName("uiSelect");
		
		upgradeButton.SetActive(true);
		// With a controller after a purchase, startUpgradeReset refocuses the button after 0.25
		// seconds; otherwise the flag is cleared now.
		if(reselectUpgrade && usingController){
			StartCoroutine (startUpgradeReset ());
		}else{
			reselectUpgrade = false;
		}
		upgradeSlots[num].upgradeSlot.color = new Vector4(0,0.5f,1,1); 
		available.color = Color.white;

		//Sets the new resource requirement depending on the upgrade level
		curRes1 = getResourceOneQuantity (num);
		curRes2 = getResourceTwoQuantity (num);
		curCost = getChunkCost (num);

		available.text = upgradeSlots[num].curUpgrade.upgradeName + " " + getNumeral (upgradeSlots[num].curUpgrade) +
		"- " + upgradeSlots [num].curUpgrade.upgradeDescription;

		requiredResources[0].text = curRes1 + " " + upgradeSlots[num].curUpgrade.resource1Name;
		requiredResources[1].text = curRes2 + " " + upgradeSlots[num].curUpgrade.resource2Name; 
		
		// Stock is read from the lower-cased resource name plus "Quantity"; a resource named "Ore"
		// reads "oreQuantity".
		int haveResource1 = saveManager.GetInt(upgradeSlots[num].curUpgrade.resource1Name.ToLower() + 
			"Quantity");
		int haveResource2 = saveManager.GetInt(upgradeSlots[num].curUpgrade.resource2Name.ToLower() + 
			"Quantity");

		// Each shortfall clears canUpgrade, and a resource message set later overwrites the chunk
		// message. The buy button stays shown, so confirmUpgrade relies on canUpgrade.
		if(chunksManager.chunks < curCost){
			canUpgrade = false;
			costText.color = Color.magenta;
			notEnough.text = "Not enough chunks!";
		}

		//Dertermines which text should appear when you don't have enough resources
		if(haveResource1 < curRes1){
			// The bar shows the owned fraction, floored: 3 owned of 12 needed gives 25.
			r1Percent = Mathf.Floor (haveResource1 * 1f / (curRes1 * 1f) * 100);
			canUpgrade = false;
			requiredResources[0].color = Color.magenta;
			notEnough.text = "Not enough resources!";
		}else{
			r1Percent = 100;
		}
		if(haveResource2 < curRes2){
			r2Percent = Mathf.Floor (haveResource2 * 1f / (curRes2 * 1f) * 100);
			canUpgrade = false;
			requiredResources[1].color = Color.magenta;
			notEnough.text = "Not enough resources!";
		}else{
			r2Percent = 100;
		}
		if(!canUpgrade){
			notEnough.enabled = true;
		}else{
			notEnough.enabled = false;
		}
		
		//Resource cost
		costText.text = "Cost: " + curCost + " chunks";
		// Collapses the bars so Update animates them up to the new targets.
		refreshAmountBars();
	}

	IEnumerator startUpgradeReset () {
		yield return new WaitForSeconds (0.25f);
		Debug.Log ("should have reset upgradeButton");
		upgradeButton.GetComponent<Button> ().Select ();
		reselectUpgrade = false;
	}

	/// <summary>
	/// The level indexes the numeral list, so level 0 reads "I ", the level about to be bought;
	/// limit 0 gives an empty string.
	/// </summary>
	public string getNumeral (upgrade curUpgrade) {
		string[] numerals = new string[20] {"I ", "II ", "III ", "IV ", "V ", "VI ", "VII ", "VIII ", "IX ", "X ", "XI ", "XII ",
			"XIII ", "XIV ", "XV ", "XVI ", "XVII ", "XVIII ", "XIX ", "XX "};
		string selectedNum = string.Empty;
		if (curUpgrade.upgradeLimit > 0) {
			selectedNum = numerals [saveManager.GetInt (curUpgrade.upgradePref)];
		}
		return selectedNum;
	}
	
	public void confirmUpgrade () {
		//Don't upgrade if resources aren't full
		if(!canUpgrade){return;}
		
		//Plays upgrade sound
		if(sfxManager.sfx){
			sfxManager.sfx.PlaySingleSound(upgradeSound);
		}
		
		// Uses the amounts cached by selectedUpgrade, then raises the saved level, so the reselect
		// below prices the next level.
		chunksManager.chunks -= curCost;
		
		string res1Pref = upgradeSlots[curUpgrade].curUpgrade.resource1Name.ToLower () + "Quantity";
		saveManager.SetInt (res1Pref, saveManager.GetInt (res1Pref) - curRes1);
		
		string res2Pref = upgradeSlots[curUpgrade].curUpgrade.resource2Name.ToLower () + "Quantity";
		saveManager.SetInt (res2Pref, saveManager.GetInt (res2Pref) - curRes2);
		
		string pref = upgradeSlots[curUpgrade].curUpgrade.upgradePref;
		saveManager.SetInt (pref, saveManager.GetInt (pref) + 1);
		// An upgrade with an ammo key also refills that ammo type.
		if(upgradeSlots[curUpgrade].curUpgrade != null && 
			upgradeSlots[curUpgrade].curUpgrade.ammoPref != string.Empty){
			playerWeapons.manager.refillSpecificAmmo(upgradeSlots[curUpgrade].curUpgrade.ammoPref);
		}
		reselectUpgrade = true;
		// Calls refreshPage rather than a recount, so totalUpgradable is not changed by a
		// purchase.
		refreshPage();
		// Reselects the same slot index, which after repacking may hold another upgrade or none.
		selectedUpgrade(curUpgrade);
		sfxManager.sfx.PlayOneShotName("uiConfirm");
	}

	/// <summary>
	/// Upgrades with more than one level take both resource amounts from one tier table indexed by
	/// the saved level, so both resources cost the same; e.g. tier2 at level 2 needs 12 of each.
	/// Single-level upgrades use their own fixed quantities.
	/// </summary>
	private int getResourceOneQuantity (int num) {
		if(upgradeSlots[num].curUpgrade.upgradeLimit > 1){
			int[] priceMul = getResourceTier (upgradeSlots[num].curUpgrade.tier);
			return priceMul [saveManager.GetInt (upgradeSlots[num].curUpgrade.upgradePref)];
		}else{
			return upgradeSlots[num].curUpgrade.resource1Quantity;
		}
	}

	private int getResourceTwoQuantity (int num) {
		if(upgradeSlots[num].curUpgrade.upgradeLimit > 1){
			int[] priceMul = getResourceTier (upgradeSlots[num].curUpgrade.tier);
			return priceMul [saveManager.GetInt (upgradeSlots[num].curUpgrade.upgradePref)];
		}else{
			return upgradeSlots[num].curUpgrade.resource2Quantity;
		}
	}

	/// <summary>
	/// Chunks follow the same scheme: tier2 at level 2 costs 40, while single-level upgrades use
	/// chunkCost.
	/// </summary>
	private int getChunkCost (int num) {
		if(upgradeSlots[num].curUpgrade.upgradeLimit > 1){
			int[] priceMul = getPriceTier (upgradeSlots[num].curUpgrade.tier);
			return priceMul [saveManager.GetInt (upgradeSlots[num].curUpgrade.upgradePref)];
		}else{
			return upgradeSlots[num].curUpgrade.chunkCost;
		}
	}

	/// <summary>
	/// Each table has five entries, for levels 0 to 4.
	/// </summary>
	private int[] getResourceTier (priceTier tier) {
		if(tier == priceTier.tier1){
			int[] priceMul = new int[]{5,7,9,12,15};
			return priceMul;
		}else if(tier == priceTier.tier2){
			int[] priceMul = new int[]{7,9,12,15,20};
			return priceMul;
		}else if(tier == priceTier.tier3){
			int[] priceMul = new int[]{9,12,15,20,30};
			return priceMul;
		}
		return null;
	}

	private int[] getPriceTier (priceTier tier) {
		if(tier == priceTier.tier1){
			int[] priceMul = new int[]{20,25,30,40,50};
			return priceMul;
		}else if(tier == priceTier.tier2){
			int[] priceMul = new int[]{25,30,40,50,75};
			return priceMul;
		}else if(tier == priceTier.tier3){
			int[] priceMul = new int[]{30,40,50,75,150};
			return priceMul;
		}
		return null;
	}
}
