/*
 * Drives a ship upgrade screen where the player pages between ship parts, picks an upgrade slot
 * and buys it with chunks. OnEnable and fullRefresh count the unlocked parts. refreshPage then
 * fills the slots for the current part and hides the other parts' models, after which
 * refreshArrows and clearInfo reset navigation and the info text. selectedUpgrade prices the
 * chosen slot and caches the index and cost that confirmUpgrade later spends. Unlock state and
 * upgrade levels live in saveManager integer keys; a part counts as unlocked when its key is above
 * zero or its key name is empty.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Rewired;

public class upgradeShip : MonoBehaviour {
	
	public Text shipPartTitle;
	
	public GameObject leftArrow;
	public GameObject rightArrow;
		
	public Text available;
	public Text upgradeNameText;
	
	/// <summary>
	/// Filled in order by refreshPage with the current part's still-buyable upgrades;
	/// selectedUpgrade receives an index into this array.
	/// </summary>
	public slot[] upgradeSlots;
	
	public Text requiredTitle;
	
	public shipUpgrade[] shipUpgrades;
	
	public Text costText;
	public GameObject upgradeButton;

	public Button leftArrowButton;
    public Button rightArrowButton;
    public Button backButton;

	/// <summary>
	/// Index into shipUpgrades of the page shown; the arrow methods only move it onto unlocked
	/// parts.
	/// </summary>
	int curShipPart;

	/// <summary>
	/// Slot index chosen last, not an index into a part's upgrades; with curCost it is read by
	/// confirmUpgrade, so selectedUpgrade must run first.
	/// </summary>
	int curUpgrade;
	int curCost;
	
	/// <summary>
	/// Count of unlocked parts, compared against curShipPart in refreshArrows.
	/// </summary>
	int totalUpgradable;
	
	bool canUpgrade;

	bool usingController;
	/// <summary>
	/// Set by the arrow methods so refreshArrows moves focus only after arrow paging, then cleared
	/// there.
	/// </summary>
	bool checkArrow;
	/// <summary>
	/// Set by confirmUpgrade to keep the upgrade button alive through the refresh and to refocus it
	/// afterwards.
	/// </summary>
	bool reselectUpgrade;
	Player player;
	
	[System.Serializable]
	public class shipUpgrade {
		public string shipPartName;
		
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

		public int chunkCost;
	}
	
	[System.Serializable]
	public class slot {
		public Image upgradeSlot;
		
		/// <summary>
		/// Set at runtime by refreshPage; null marks an empty slot.
		/// </summary>
		internal upgrade curUpgrade;
	}
	
	void Start () {
        if(ReInput.isReady){player = ReInput.players.GetPlayer(0);}
	}
		
	void OnEnable () {
		// Each time the screen opens, the unlocked parts are recounted and paging restarts at the
		// first part.
		int upgTotal = 0;
		for(int i = 0; i < shipUpgrades.Length; i ++){
			if(saveManager.GetInt (shipUpgrades[i].unlockPref) > 0 || 
				shipUpgrades[i].unlockPref == string.Empty){
				upgTotal ++;
			}
		}
		
		totalUpgradable = upgTotal;
		curShipPart = 0;
		refreshPage();
	}
	
	void OnDisable () {
	}
	
	/// <summary>
	/// Same count as OnEnable but keeps curShipPart, so confirmUpgrade can rebuild the page in
	/// place.
	/// </summary>
	void fullRefresh () {
		int upgTotal = 0;
		for(int i = 0; i < shipUpgrades.Length; i ++){
			if(saveManager.GetInt (shipUpgrades[i].unlockPref) > 0 || 
				shipUpgrades[i].unlockPref == string.Empty){
				upgTotal ++;
			}
		}
		
		totalUpgradable = upgTotal;
		
		refreshPage();
	}
	
	void Update () {
		// Paging buttons act only when not already at the matching end of the array, then give
		// focus to that arrow.
		if (player.GetButtonDown ("PageLeft") && curShipPart > 0) {
			doLeftArrow ();
			leftArrowButton.Select ();
		}
		if (player.GetButtonDown ("PageRight") && curShipPart < (shipUpgrades.Length - 1)) {
			doRightArrow ();
			rightArrowButton.Select ();
		}
	}
	
	/// <summary>
	/// Escalating price: baseCost picks the row whose first entry equals it, and curUpgrade (the
	/// saved level) indexes that row; e.g. base 150 at level 2 gives 300. Rows hold five entries,
	/// for levels 0 to 4, and a base matching no row is returned unchanged.
	/// </summary>
	public int getUpgradeCost (int baseCost, int curUpgrade){
		int baseNum = baseCost;
		
		int[] cost1 = {100,150,200,300,400};
		int[] cost2 = {150,200,300,400,550};
		int[] cost3 = {200,300,400,550,700};
		int[] cost4 = {300,400,550,700,900};
		int[] cost5 = {400,550,700,900,1200};
		
		if(baseCost == cost1[0]){baseNum = cost1[curUpgrade];}
		if(baseCost == cost2[0]){baseNum = cost2[curUpgrade];}
		if(baseCost == cost3[0]){baseNum = cost3[curUpgrade];}
		if(baseCost == cost4[0]){baseNum = cost4[curUpgrade];}
		if(baseCost == cost5[0]){baseNum = cost5[curUpgrade];}
		
		return baseNum;
	}
	
	public void doLeftArrow () {
		int nextPart = curShipPart;
		bool soundPar = false;
		checkArrow = true;
		
		if(curShipPart > 0){
			// Steps down until an unlocked part is found; if index 0 is reached and still locked,
			// nothing changes and no sound plays.
			while(!soundPar){
				nextPart --;
				if(saveManager.GetInt(shipUpgrades[nextPart].unlockPref) > 0 || 
					shipUpgrades[nextPart].unlockPref == string.Empty){
					soundPar = true;
				}
				if(!soundPar && nextPart == 0){ return; }
			}
			
			curShipPart = nextPart;
			refreshPage();
			sfxManager.sfx.PlayOneShotName("uiDownArrow");
		}else{
			
		}
	}
	
	public void doRightArrow () {
		int nextPart = curShipPart;
		bool soundPar = false;
		checkArrow = true;
		
		if(curShipPart < (shipUpgrades.Length - 1)){
			// Mirror of doLeftArrow, stepping up until an unlocked part is found or the last index
			// is reached.
			while(!soundPar){
				nextPart ++;
				if(saveManager.GetInt(shipUpgrades[nextPart].unlockPref) > 0 || 
					shipUpgrades[nextPart].unlockPref == string.Empty){
					soundPar = true;
				}
				if(!soundPar && nextPart == shipUpgrades.Length - 1){ Debug.Log ("Failed"); return; }
			}
			
			curShipPart = nextPart;
			refreshPage();
			sfxManager.sfx.PlayOneShotName("uiUpArrow");
		}else{
			
		}
	}
	
	void refreshPage () {
		if(shipUpgrades[curShipPart].model){
			Debug.Log (shipUpgrades[curShipPart].model.name + " should have activated");
			shipUpgrades[curShipPart].model.SetActive(true);
		}
		
		for(int i = 0; i < shipUpgrades.Length; i ++){
			
			if(i == curShipPart){
				if(saveManager.GetInt(shipUpgrades[i].unlockPref) > 0 || 
					shipUpgrades[i].unlockPref == string.Empty){
					
					if(shipUpgrades[i].model){ 
						shipUpgrades[i].model.SetActive(true); 
					}
					
					shipPartTitle.text = shipUpgrades[i].shipPartName;
					int curSlot = 0;
					// Slots are packed from slot 0 upward with only the upgrades below their limit
					// or at level 0. Because curSlot never exceeds s, each slot written here was
					// already cleared earlier in this pass. E.g. upgrades A (maxed), B and C put B
					// in slot 0 and C in slot 1.
					for(int s = 0; s < upgradeSlots.Length; s ++){
						upgradeSlots[s].upgradeSlot.color = Color.clear;
						upgradeSlots[s].curUpgrade = null;
						if(s < shipUpgrades[i].upgrades.Length){
							if(saveManager.GetInt(shipUpgrades[i].upgrades[s].upgradePref) < 
								shipUpgrades[i].upgrades[s].upgradeLimit ||
									saveManager.GetInt(shipUpgrades[i].upgrades[s].upgradePref) == 0){
								upgradeSlots[curSlot].upgradeSlot.color = Color.white;	
								upgradeSlots[curSlot].upgradeSlot.sprite = shipUpgrades[i].upgrades[s].upgradeIcon;
								upgradeSlots[curSlot].curUpgrade = shipUpgrades[i].upgrades[s];
								curSlot++;
							}
						}
					}
					
				}
			}else{
				// Every other part's model is hidden, so only the current part's model stays
				// visible.
				if(shipUpgrades[i].model){ 
					shipUpgrades[i].model.SetActive(false); 
				}
			}
		}
		
		refreshArrows();
		clearInfo();
	}
	
	void refreshArrows () {
		if(curShipPart == 0){
			leftArrow.SetActive(false);
			if(checkArrow){
				StartCoroutine (delaySelectRight ());
			}
		}else{
			leftArrow.SetActive(true);
		}
		
		if(curShipPart == (shipUpgrades.Length - 1)){
			rightArrow.SetActive(false);
			if(checkArrow){
				StartCoroutine (delaySelectLeft ());
			}
		}else{
			rightArrow.SetActive(true);
		}
		
		// Compares an index with a count: with parts 0 and 1 unlocked out of three,
		// totalUpgradable is 2, so the right arrow hides on part 1.
		if(curShipPart == (totalUpgradable - 1)){
			rightArrow.SetActive(false);
			if(checkArrow){
				StartCoroutine (delaySelectLeft ());
			}
		}
		checkArrow = false;
	}

	/// <summary>
	/// Focus moves to the remaining arrow after 0.05 seconds, and only for controller input.
	/// </summary>
	IEnumerator delaySelectRight () {
		yield return new WaitForSeconds (0.05f);
		if(controllerTypeManager.usingController){rightArrowButton.Select();}
	}

	IEnumerator delaySelectLeft () {
		yield return new WaitForSeconds (0.05f);
		if(controllerTypeManager.usingController){leftArrowButton.Select();}
	}

	void clearInfo () {
		available.text = "Available upgrades";
		upgradeNameText.text = string.Empty;
		available.color = Color.white;
		costText.text = string.Empty;
		// After a purchase the button is left active so selectedUpgrade can refocus it.
		if(!reselectUpgrade){
			upgradeButton.SetActive(false);
		}
	}

	public void selectedUpgrade (int num) {
		// An empty slot sends focus back and hides the buy button.
		if (upgradeSlots [num].curUpgrade == null) {
			if (controllerTypeManager.usingController) {
				backButton.Select ();
			}
			upgradeButton.SetActive (false);
			return;
		}
		canUpgrade = true;
		costText.color = Color.white;
		curUpgrade = num;
		int curUpgType = curShipPart;

		// A slot index beyond this part's upgrade count also has nothing to buy.
		if (num >= shipUpgrades [curUpgType].upgrades.Length) {
			if (controllerTypeManager.usingController) {
				backButton.Select ();
			}
			upgradeButton.SetActive (false);
			return; 
		}
		sfxManager.sfx.PlayOneShotName("uiSelect");
		// Restores slot colours before the chosen slot is tinted blue below.
		for(int i = 0; i < shipUpgrades[curUpgType].upgrades.Length; i ++){
			if(upgradeSlots[i].curUpgrade != null){
				upgradeSlots[i].upgradeSlot.color = Color.white;	
			}else{
				upgradeSlots[i].upgradeSlot.color = Color.clear;
			}
		}

		upgradeButton.SetActive (true);
		// With a controller after a purchase, startUpgradeReset returns focus to the button;
		// otherwise the flag is simply cleared.
		if(reselectUpgrade && controllerTypeManager.usingController){
			StartCoroutine (startUpgradeReset ());
		}else{
			reselectUpgrade = false;
		}
		upgradeSlots [num].upgradeSlot.color = new Vector4(0,0.5f,1,1);
		upgradeNameText.text = upgradeSlots [num].curUpgrade.upgradeName + " " + getNumeral (upgradeSlots [num].curUpgrade) +
        "- " + upgradeSlots[num].curUpgrade.upgradeDescription;

		//Gets the new cost of the upgrade, depending on the upgrade level
		curCost = getUpgradeCost (upgradeSlots [num].curUpgrade.chunkCost, 
		saveManager.GetInt (upgradeSlots [num].curUpgrade.upgradePref));
		
		// Too few chunks shows the cost in magenta and hides the button, and canUpgrade stays
		// false so confirmUpgrade does nothing.
		if(chunksManager.chunks < curCost){
			canUpgrade = false;
			costText.color = Color.magenta;
		}
        if(!canUpgrade && controllerTypeManager.usingController){
                backButton.Select();
            }
            if (!canUpgrade)
            {
                upgradeButton.SetActive(false);
            }else{
                upgradeButton.SetActive(true);
        }
		costText.text = "Cost: " + curCost + " chunks";
	}

	/// <summary>
	/// Waits 0.25 seconds, then refocuses the upgrade button only if it is still shown.
	/// </summary>
	IEnumerator startUpgradeReset () {
		yield return new WaitForSeconds (0.25f);
		if(upgradeButton.activeInHierarchy){
		upgradeButton.GetComponent<Button> ().Select ();
		}
		reselectUpgrade = false;
	}

	/// <summary>
	/// The saved level indexes the list, so level 0 shows "I ", naming the level about to be
	/// bought; an upgrade with limit 0 gets no numeral. Each entry ends in a space for the name
	/// text.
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
		//Don't upgrade if it can't be afforded
		if(!canUpgrade){return;}
		
		// Spends the cached cost and raises the saved level by one before rebuilding, so the
		// refresh and reselect show the next level and price.
		chunksManager.chunks -= curCost;
		string pref = upgradeSlots[curUpgrade].curUpgrade.upgradePref;
		saveManager.SetInt (pref, saveManager.GetInt (pref) + 1);
		reselectUpgrade = true;
		
		// The rebuild may pack a different upgrade into this slot, or none, once the bought one
		// reaches its limit, so the bought upgrade is kept for the checks below.
		upgrade bought = upgradeSlots[curUpgrade].curUpgrade;
		fullRefresh ();
		// Reselects the same slot index, which after repacking may hold a different upgrade or
		// none.
		selectedUpgrade(curUpgrade);
		shipManager.manager.updateUpgradeStats ();

		// Buying one of these three upgrades also refills the matching value to its maximum, after
		// updateUpgradeStats has run.
		if(bought != null){
			if(bought.upgradeName == "Hull Health"){
				shipManager.hullHealth = shipManager.hullMax;
			}
			if(bought.upgradeName == "Shield Health"){
				shipManager.shieldHealth = shipManager.shieldMax;
			}
			if(bought.upgradeName == "Fuel Capacity"){
				shipManager.fuel = shipManager.fuelMax;
			}
		}
		
		sfxManager.sfx.PlayOneShotName("uiConfirm");
	}
}
