/*
 * Drives a suit-upgrade screen. setType picks the visor, armour or boots list, and each enable
 * rebuilds the offers from catalog scans marked rare whose dataType matches an upgrade not yet
 * bought and whose prerequisite, if any, is owned. Offers fill the upgradeIcons slots one page at
 * a time, and the arrows move between pages. Clicking a slot shows its cost against saved resource
 * quantities and animates two bars toward the percent owned. clickedUpgrade then spends the scan
 * and resources, saves the upgrade flag, and reports the full-suit achievement and the
 * lifeform-detection event.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class chamberUpgrade : MonoBehaviour {
	public chamberUI cUI;
	public Text typeTitle;
	public Text upgradeTitle;
	public Text upgradeDesc;

	/// <summary>
	/// Slots for the visible page; their count sets how many offers fit on one page.
	/// </summary>
	public attributeIcon[] upgradeIcons;

	public GameObject activateButton;

	public Text[] requiredResources;
	public Text available;
	public Text haveEnough;

	public GameObject leftArrow;
	public GameObject rightArrow;



	/// <summary>
	/// One page slot: the image shown, plus the scan and upgrade it currently offers, both null
	/// when the slot is empty.
	/// </summary>
	[System.Serializable]
	public class attributeIcon{
		public Image iconImage;
		internal catalogPage.scanInfo iconScan;
		internal suitUpgrades upgrade;
	}
	/// <summary>
	/// Lookup from attributeType to sprite; when several entries share a type, the last one wins
	/// during slot filling.
	/// </summary>
	public chamberIcon[] attributeIcons;

	public suitUpgrades[] visorUpgrades;
	public suitUpgrades[] armorUpgrades;
	public suitUpgrades[] bootsUpgrades;

	/// <summary>
	/// Rare scans that can pay for an eligible upgrade, rebuilt on each enable.
	/// </summary>
	catalogPage.scanInfo[] scans;


	/// <summary>
	/// One purchasable upgrade. playerPref is the save key set to 1 once bought, requiredUpgrade is
	/// read as another save key with an empty string meaning no prerequisite, and used is scratch
	/// state for paging.
	/// </summary>
	[System.Serializable]
	public class suitUpgrades{
		public string upgradeName = "Cold Resistance";
		public string description = string.Empty;
		public string attributeType = "Cold Resistance";
		public string resource1Name = "Xenite";
		public int resource1Quantity = 10;
		public string resource2Name = "Crylogen";
		public int resource2Quantity = 10;
		public string playerPref = "coldResistance";
		public string requiredUpgrade = "Extreme Cold Resistance";
		internal bool used = false;
	}

	public AudioClip upgradeSound;
	public AudioClip selectSound;
	/// <summary>
	/// Raised after the upgrade whose playerPref is lifeformDetection is bought.
	/// </summary>
	public static event Action Event_LifeformDetectionUpgrade;

	/// <summary>
	/// Rebuilding here makes the offers reflect purchases and scans gained since the screen was
	/// last open.
	/// </summary>
	void OnEnable() {
		updateAttributes ();
	}

	public RectTransform resource1Bar;
	public RectTransform resource2Bar;
	float animateTime;
	float r1Percent = 100f;
	float r2Percent = 100f;

	int attributePage = 0;

	suitUpgrades[] currentUpgrades;

	/// <summary>
	/// Eases each bar's width toward percent*0.34, so a full bar is 34 units wide; for example, 40
	/// percent targets 13.6. Height stays 100.
	/// </summary>
	void Update(){
		resource1Bar.sizeDelta = Vector2.Lerp (resource1Bar.sizeDelta, new Vector2(r1Percent*0.34f, 100f), Time.deltaTime * 6f);
		resource2Bar.sizeDelta = Vector2.Lerp (resource2Bar.sizeDelta, new Vector2(r2Percent*0.34f, 100f), Time.deltaTime * 6f);
	}

	/// <summary>
	/// Collapses both bars to zero width so that Update visibly grows them to the new target.
	/// </summary>
	void refreshAmountBars(){
		resource1Bar.sizeDelta = new Vector2 (0f, 100f);
		resource2Bar.sizeDelta = new Vector2 (0f, 100f);
	}

	/// <summary>
	/// Values other than 0, 1 or 2 leave the title and the list unchanged.
	/// </summary>
	public void setType(int num){
		if (num == 0) {
			typeTitle.text = "VISOR UPGRADES";
			currentUpgrades = visorUpgrades;
		}
		if (num == 1) {
			typeTitle.text = "ARMOR UPGRADES";
			currentUpgrades = armorUpgrades;
		}
		if (num == 2) {
			typeTitle.text = "BOOTS UPGRADES";
			currentUpgrades = bootsUpgrades;
		}
	}
		
	/// <summary>
	/// Clears the detail panel, then rebuilds scans. An upgrade qualifies when its saved flag is 0
	/// and it either has no prerequisite or the prerequisite's saved value is exactly 1, since
	/// &amp;&amp; binds tighter than ||. A rare scan is added once per qualifying upgrade that
	/// shares its dataType. currentUpgrades is read without a null check, so setType needs to have
	/// run first.
	/// </summary>
	void updateAttributes(){
		activateButton.SetActive (false);
		requiredResources [0].text = string.Empty;
		requiredResources [1].text = string.Empty;
		upgradeTitle.text = string.Empty;
		upgradeDesc.text = string.Empty;
		haveEnough.enabled = false;

		// Without a catalog or a scan list, the panel stays cleared and scans keeps its previous
		// value.
		if (catalogPage.catalog == null) {
			return;
		}
		catalogPage.scanInfo[] allScans = catalogPage.catalog.getAllScans ();
		if (allScans == null) {
			return;
		}
		catalogPage.scanInfo[] rareScans = new catalogPage.scanInfo[allScans.Length];

		int rareScanCounter = 0;
		for(int i = 0; i < allScans.Length; i++){
			if(allScans[i].rare){
				for (int z = 0; z < currentUpgrades.Length; z++) {
					if (allScans [i].dataType == currentUpgrades [z].attributeType) {
						if (saveManager.GetInt (currentUpgrades [z].playerPref) == 0 && currentUpgrades[z].requiredUpgrade == string.Empty || saveManager.GetInt(currentUpgrades[z].playerPref) == 0 && saveManager.GetInt(currentUpgrades[z].requiredUpgrade) == 1) {
							rareScans [rareScanCounter] = allScans [i];
							rareScanCounter++;
						}
					}
				}
			}
		}

		// Copies the filled prefix into an exact-size array so that scans.Length equals the match
		// count.
		catalogPage.scanInfo[] purgedRareScans = new catalogPage.scanInfo[rareScanCounter];
		for(int i = 0; i < purgedRareScans.Length; i++){
			purgedRareScans [i] = rareScans [i];
		}

		scans = purgedRareScans;

		if (scans.Length == 0) {
			available.text = "No Attributes Available!";
			available.color = Color.magenta;
		} else {
			available.text = "Attributes Available";
			available.color = Color.white;
		}
		updateAttributeImages ();
		updateArrows ();
	}

	/// <summary>
	/// Pages by consuming upgrades in list order. The skip pass marks the first attributePage*slots
	/// eligible upgrades that have a matching scan as used, then each slot takes the next unused
	/// one; with 5 slots on page 1, five are skipped and the sixth fills slot 0. Here a
	/// prerequisite only needs a saved value above 0.
	/// </summary>
	void updateAttributeImages(){
		Debug.Log (currentUpgrades.Length);
		for (int u = 0; u < currentUpgrades.Length; u++) {
			// used lives on the shared upgrade objects, so it is reset before every page build.
			currentUpgrades [u].used = false;
		}
		// Offers shown on earlier pages are marked used so this page starts after them.
		int skip = attributePage * upgradeIcons.Length;
		for (int x = 0; x < currentUpgrades.Length && skip > 0; x++) {
			if (saveManager.GetInt (currentUpgrades [x].playerPref) == 0 && currentUpgrades [x].requiredUpgrade == string.Empty || saveManager.GetInt (currentUpgrades [x].playerPref) == 0 && saveManager.GetInt (currentUpgrades [x].requiredUpgrade) > 0) {
				for (int y = 0; y < scans.Length; y++) {
					if (currentUpgrades [x].attributeType == scans [y].dataType) {
						currentUpgrades [x].used = true;
						skip--;
						y = scans.Length;
					}
				}
			}
		}

		for (int i = 0; i < upgradeIcons.Length; i++) {
			upgradeIcons [i].iconScan = null;
			upgradeIcons [i].upgrade = null;
			bool foundUpgrade = false;
			for (int x = 0; x < currentUpgrades.Length; x++) {
				if (currentUpgrades [x].used == false) {
					if (saveManager.GetInt (currentUpgrades [x].playerPref) == 0 && currentUpgrades [x].requiredUpgrade == string.Empty || saveManager.GetInt (currentUpgrades [x].playerPref) == 0 && saveManager.GetInt (currentUpgrades [x].requiredUpgrade) > 0) {
						for (int y = 0; y < scans.Length; y++) {
							if (currentUpgrades [x].attributeType == scans [y].dataType) {
								upgradeIcons [i].iconScan = scans [y];
								upgradeIcons [i].upgrade = currentUpgrades [x];
								// Picks the slot's sprite from the attributeType lookup; with no
								// match, the previous sprite stays.
								for (int z = 0; z < attributeIcons.Length; z++) {
									if (currentUpgrades [x].attributeType == attributeIcons [z].attributeType) {
										upgradeIcons [i].iconImage.sprite = attributeIcons [z].icon;
									}
								}
								upgradeIcons [i].iconImage.color = Color.white;
								foundUpgrade = true;
								currentUpgrades[x].used = true;
								// Both loop indexes are pushed to their bounds to stop searching
								// once this slot is filled.
								x = currentUpgrades.Length;
								y = scans.Length;
							}
						}
					}
				}
			}
			// Empty slots are cleared and made invisible; clickedAttribute treats them as having
			// no offer.
			if (foundUpgrade == false) {
				upgradeIcons [i].iconImage.sprite = null;
				upgradeIcons [i].iconImage.color = Color.clear;
			}
		}
	}

	/// <summary>
	/// Counts eligible upgrades with at least one matching scan and turns that count into a page
	/// count of count/5 rounded down plus one; for example, 7 gives 2 pages. The left arrow hides
	/// on page 0 and the right arrow on the last page.
	/// </summary>
	void updateArrows(){
		int rareScanCount = 0;
		for (int z = 0; z < currentUpgrades.Length; z++) {
			if (saveManager.GetInt (currentUpgrades [z].playerPref) == 0 && currentUpgrades[z].requiredUpgrade == string.Empty || saveManager.GetInt (currentUpgrades [z].playerPref) == 0 && saveManager.GetInt (currentUpgrades [z].requiredUpgrade) > 0) {
				for (int i = 0; i < scans.Length; i++) {
					if (currentUpgrades [z].attributeType == scans [i].dataType) {
						i = scans.Length;
						rareScanCount++;
					}
				}
			}
		}

		int max = ((rareScanCount-(rareScanCount%5))/5)+1;
		leftArrow.SetActive (true);
		rightArrow.SetActive (true);
		if (attributePage == 0) {
			leftArrow.SetActive (false);
		}
		if (attributePage == max - 1) {
			rightArrow.SetActive (false);
		}
	}

	public void pressedRightArrow(){
		// Here the page limit uses scans.Length with five offers per page; the arrows are
		// refreshed either way.
		int max = ((scans.Length - (scans.Length % 5)) / 5) + 1;
		if (attributePage < max - 1) {
			attributePage++;
			updateAttributeImages ();
			sfxManager.sfx.PlayOneShotName ("uiUpArrow");
		}
		updateArrows ();
	}

	public void pressedLeftArrow(){
		if (attributePage > 0) {
			attributePage--;
			updateAttributeImages ();
			sfxManager.sfx.PlayOneShotName ("uiDownArrow");
		}
		updateArrows ();

	}

	/// <summary>
	/// Slot last selected by clickedAttribute; clickedUpgrade acts on it, and it starts at slot 0.
	/// </summary>
	int cNum;

	/// <summary>
	/// Resets all slot highlights, then either clears the panel for an empty slot or shows the
	/// slot's upgrade, highlighted in blue, together with its cost.
	/// </summary>
	public void clickedAttribute(int num){
		r1Percent = 0f;
		r2Percent = 0f;
		for (int i = 0; i < upgradeIcons.Length; i++) {
			if (upgradeIcons [i].upgrade != null) {
				upgradeIcons [i].iconImage.color = Color.white;
			} else {
				upgradeIcons [i].iconImage.color = Color.clear;
			}
		}
		if(upgradeIcons[num].upgrade == null){
			refreshAmountBars ();
			available.text = "No Attributes Available!";
			requiredResources [0].text = string.Empty;
			requiredResources [1].text = string.Empty;
			haveEnough.enabled = false;
			upgradeTitle.text = string.Empty;
			upgradeDesc.text = string.Empty;
			activateButton.SetActive (false);
			return;
		}

		sfxManager.sfx.PlayOneShotName ("uiSelect");
		if (upgradeIcons [num].upgrade != null) {
			upgradeIcons [num].iconImage.color = new Vector4 (0, 0.5f, 1, 1);
		}

		cNum = num;

		bool check = true;

		upgradeTitle.text = upgradeIcons [num].upgrade.upgradeName;
		upgradeDesc.text = upgradeIcons [num].upgrade.description;

		available.text = upgradeIcons [num].upgrade.attributeType;

		requiredResources [0].text = upgradeIcons [num].upgrade.resource1Quantity + " " + upgradeIcons [num].upgrade.resource1Name;
		// The owned amount comes from the save key built from the lowercased resource name plus
		// Quantity, so Xenite becomes xeniteQuantity. A shortfall sets the bar to the floored
		// percent owned (4 of 10 gives 40) and blocks activation.
		int r1Quant = saveManager.GetInt(upgradeIcons[num].upgrade.resource1Name.ToLower()+"Quantity");
		if(r1Quant < upgradeIcons[num].upgrade.resource1Quantity){
			r1Percent = Mathf.Floor(((float)r1Quant/(float)upgradeIcons[num].upgrade.resource1Quantity)*100f);
			requiredResources[0].color = Color.magenta;
			check = false;
		} else {
			r1Percent = 100f;
			requiredResources[0].color = Color.white;
		}

		requiredResources [1].text = upgradeIcons [num].upgrade.resource2Quantity + " " + upgradeIcons [num].upgrade.resource2Name;
		int r2Quant = saveManager.GetInt(upgradeIcons[num].upgrade.resource2Name.ToLower()+"Quantity");
		if(r2Quant < upgradeIcons[num].upgrade.resource2Quantity){
			r2Percent = Mathf.Floor(((float)r2Quant/(float)upgradeIcons[num].upgrade.resource2Quantity)*100f);
			requiredResources[1].color = Color.magenta;
			check = false;
		} else {
			r2Percent = 100f;
			requiredResources[1].color = Color.white;
		}

		// The activate button appears only when both costs are met; otherwise haveEnough is shown.
		if (check) {
			haveEnough.enabled = false;
			activateButton.SetActive (true);
		} else {
			haveEnough.enabled = true;
			activateButton.SetActive (false);
		}
		refreshAmountBars ();
	}

	/// <summary>
	/// Spends the selected offer. It removes the scan from the catalog, deducts each resource whose
	/// quantity is positive and notifies about it, saves playerPref as 1, applies upgrade effects,
	/// hands over to cUI.upgradeThenLeave and checks the achievement.
	/// </summary>
	public void clickedUpgrade(){
		if (upgradeIcons [cNum].upgrade == null) {
			return;
		}
		sfxManager.sfx.PlayOneShot (upgradeSound);
		sfxManager.sfx.PlayOneShotName ("uiConfirm");
		catalogPage.catalog.removeScanByData (upgradeIcons [cNum].iconScan);

		if (upgradeIcons [cNum].upgrade.resource1Quantity > 0) {
			resourcesPage.resource.removeResource (upgradeIcons [cNum].upgrade.resource1Name, upgradeIcons [cNum].upgrade.resource1Quantity);
			notificationManager.notify.showNotification ("-" + upgradeIcons [cNum].upgrade.resource1Quantity + " " + upgradeIcons [cNum].upgrade.resource1Name, 1.5f, null, false);
		}
		if (upgradeIcons [cNum].upgrade.resource2Quantity > 0) {
			resourcesPage.resource.removeResource (upgradeIcons [cNum].upgrade.resource2Name, upgradeIcons [cNum].upgrade.resource2Quantity);
			notificationManager.notify.showNotification ("-"+upgradeIcons [cNum].upgrade.resource2Quantity + " " + upgradeIcons [cNum].upgrade.resource2Name, 1.5f, null, false);
		}
		// Writing 1 here excludes this upgrade from later offers and unlocks any upgrade that
		// names it as requiredUpgrade.
		saveManager.SetInt (upgradeIcons [cNum].upgrade.playerPref, 1);
			checkUpgrades ();
			cUI.upgradeThenLeave ();
		checkAchievement ();
		if (upgradeIcons [cNum].upgrade.playerPref == "lifeformDetection") {
			Debug.Log ("Purchased lifeform detection upgrade! Going to enable all map icons", this);
			Event_LifeformDetectionUpgrade?.Invoke ();
		}
	}

	[System.Serializable]
	public class chamberIcon{
		public string attributeType;
		public Sprite icon;
	}

	/// <summary>
	/// Applies saved effects; once augmentedClarity is owned, fog starts at 50 and ends at 250
	/// units.
	/// </summary>
	void checkUpgrades(){
		if (saveManager.GetInt ("augmentedClarity") > 0) {
			RenderSettings.fogStartDistance = 50f;
			RenderSettings.fogEndDistance = 250f;
		}
	}

	void doSound(AudioClip sound){
		this.GetComponent<AudioSource> ().PlayOneShot (sound);
	}

	/// <summary>
	/// Walks visor, then armour, then boots, and stops at the first upgrade whose save value is
	/// below 1; entries that are null or have no save key are skipped. When none is below 1, the
	/// full suit achievement is reported.
	/// </summary>
	void checkAchievement(){
		bool check = true;
		if (check) {
			for (int i = 0; i < visorUpgrades.Length; i++) {
				suitUpgrades upgrade = visorUpgrades [i];
				if (upgrade != null && string.IsNullOrEmpty (upgrade.playerPref) == false) {
					int h = saveManager.GetInt (upgrade.playerPref);
					if (h < 1) {
						check = false;
						break;
					}
				}
			}
		}

		if (check) {
			for (int i = 0; i < armorUpgrades.Length; i++) {
				suitUpgrades upgrade = armorUpgrades [i];
				if (upgrade != null && string.IsNullOrEmpty (upgrade.playerPref) == false) {
					int h = saveManager.GetInt (upgrade.playerPref);
					if (h < 1) {
						check = false;
						break;
					}
				}
			}
		}

		if (check) {
			for (int i = 0; i < bootsUpgrades.Length; i++) {
				suitUpgrades upgrade = bootsUpgrades [i];
				if (upgrade != null && string.IsNullOrEmpty (upgrade.playerPref) == false) {
					int h = saveManager.GetInt (upgrade.playerPref);
					if (h < 1) {
						check = false;
						break;
					}
				}
			}
		}

		if (check) {
			achievements.UpdateAchievementStatus (achievements.AchievementID.FULL_SUIT, 1);
		}
	}
}
