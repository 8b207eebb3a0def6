/*
 * Keeps a fixed list of resource rows in step with saved integer counts and drives a detail panel
 * over them. refreshQuantities loads each row's saved count into the row and its "x" label.
 * addResource and removeResource change that in-memory count and write it back under the row's own
 * key. showInfo highlights one row, fills the shared title and description, and shows only that
 * row's model. EnableResources registers the instance as the static resource, through which other
 * code adds bought resources.
 */
using UnityEngine;
using UnityEngine.UI;

public class resourcesPage : MonoBehaviour {
	public static resourcesPage resource;
	[System.Serializable]
	public class resources {
		public string name;
		public string description;
		public Text titleText;
		public Text quantityText;
		public GameObject model;
		public string playerPref;
		/// <summary>
		/// Not serialized, so it starts at 0 and holds only what refreshQuantities last loaded plus
		/// later add or remove calls.
		/// </summary>
		internal int quantity;
	}
	
	public resources[] resourceUI;
	public Text title;
	public Text description;
	
	public void EnableResources () {
		// The static is set only while empty, so the first instance to call this keeps it.
		// OnEnable never sets it.
		if (!resource) resource = this;
		
		//refresh quantities for all resources
		if (saveSystem.saveSys) {
			refreshQuantities();
		}
	}
	
	void OnEnable () {
		if (saveSystem.saveSys) {	
			refreshQuantities();
			
			//set infoBox to the first slot
			showInfo(0, false);
		}
	}
	
	void refreshQuantities () {
		for (int i = 0; i < resourceUI.Length; i++) {
			resourceUI[i].quantity = saveManager.GetInt(resourceUI[i].playerPref);
			resourceUI[i].quantityText.text = "x" + resourceUI[i].quantity.ToString();
		}
	}
	
	public void addResource (string nme, int amount) {
		for (int i = 0; i <resourceUI.Length; i++) {
			// Matching is by exact display name, and every row with that name is updated, not just
			// the first.
			if (nme == resourceUI[i].name) {
				resourceUI[i].quantity += amount;
				saveManager.SetInt(resourceUI[i].playerPref, resourceUI[i].quantity);
			}
		}
	}
	
	public bool removeResource (string nme, int amount) {
		bool hasResources = false;
		
		for (int i = 0; i <resourceUI.Length; i++) {
			// Nothing changes when amount exceeds the loaded count: with quantity 3, removing 5
			// returns false and leaves 3. Before a refresh every quantity is 0, so removals fail.
			if (nme == resourceUI[i].name && amount <= resourceUI[i].quantity) {
				resourceUI[i].quantity -= amount;
				saveManager.SetInt(resourceUI[i].playerPref, resourceUI[i].quantity);
				hasResources = true;
			}
		}
		
		return hasResources;
	}
	
	public void showInfo (int num, bool useSound) {
		if (useSound) sfxManager.sfx.PlayOneShotName("uiSelect");
		
		for (int i = 0; i < resourceUI.Length; i++) {
			// An out-of-range num leaves every row white and every model hidden, and leaves the
			// title and description unchanged.
			if (i == num) {
				title.text = resourceUI[i].name;
				description.text = resourceUI[i].description;
				
				if (resourceUI[i].model) {
					resourceUI[i].model.SetActive(true);
				}

				Color highlight = new Color(0f, 0.5f, 1f, 1f);
				resourceUI[i].titleText.color = highlight;
				resourceUI[i].quantityText.color = highlight;
			}
			else {
				
				if (resourceUI[i].model) {
					resourceUI[i].model.SetActive(false);
				}
					
				resourceUI[i].titleText.color = Color.white;
				resourceUI[i].quantityText.color = Color.white;
			}
		}
	}
	
	public void debugAddAllResources () {
		for (int i = 0; i < resourceUI.Length; i++) {
			// Only the saved values change. The quantity fields and labels keep their old numbers
			// until the next refreshQuantities.
			saveManager.SetInt(resourceUI[i].playerPref, 200);
		}
	}
}
