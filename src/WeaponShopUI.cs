using UnityEngine;

/// <summary>
/// Opens and closes the weapon upgrade menu (upgradeWeapon) of a shop's type. The menu's back
/// button leaves the shop through the shop that opened it.
/// </summary>
public class WeaponShopUI : MonoBehaviour {

	/// <summary>
	/// Index into upgradeMenus.
	/// </summary>
	public enum shopTypes {
		basic,
		advanced
	}

	public static WeaponShopUI ui;

	/// <summary>
	/// One menu per shop type, in the order of shopTypes.
	/// </summary>
	public upgradeWeapon[] upgradeMenus;

	GameObject shop;

	void Awake () {
		ui = this;
		for (int i = 0; i < upgradeMenus.Length; i++) {
			if (upgradeMenus[i].backButton) upgradeMenus[i].backButton.onClick.AddListener(leaveShop);
		}
	}

	public void openUpgradeMenu (GameObject shopObject, shopTypes type) {
		shop = shopObject;
		for (int i = 0; i < upgradeMenus.Length; i++) {
			upgradeMenus[i].gameObject.SetActive(i == (int)type);
		}
		if (chunksSidebar.bar) chunksSidebar.bar.showChunksBar();
		if (mouseManager.manager) mouseManager.manager.setOverrideState(true);
	}

	public void closeUpgradeMenu () {
		shop = null;
		for (int i = 0; i < upgradeMenus.Length; i++) {
			upgradeMenus[i].gameObject.SetActive(false);
		}
		if (chunksSidebar.bar) chunksSidebar.bar.hideChunksBar();
		if (mouseManager.manager) mouseManager.manager.setOverrideState(false);
	}

	void leaveShop () {
		if (shop) shop.GetComponent<weaponShopManager>().deactivateShop();
	}
}
