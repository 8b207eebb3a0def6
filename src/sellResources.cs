/*
 * Runs a shop panel that pages through resources one at a time. It sells owned stock for chunks
 * or, with useForBuying set, buys stock at double price. Counts are read and written through
 * saveManager under the lowercased name plus "Quantity". refreshPage shows the page's model,
 * reloads resourceAmount and clamps sellCount, prices the deal, then sets the arrows. This order
 * matters because the price uses the clamped count. When selling, paging skips resources the
 * player has none of.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Rewired;

public class sellResources : MonoBehaviour {
	[System.Serializable]
	public class resource {
		public string name;
		public int baseValue;
		public GameObject model;
	}

	public GameObject leftArrow;
	public GameObject rightArrow;
	public Text resourceDescription;
	public Text valueText;
	public bool useForBuying = false;
	public AudioClip sellSound;
	public AudioClip addSound;
	public Button rightButton;
	public Button leftButton;

	public resource[] resources;

	private int curPage = 0;
	private int resourceAmount = 0;
	/// <summary>
	/// Resets to 1 on enable and on each page change. updateDescription then clamps it to
	/// resourceAmount, so it becomes 0 when the stock is 0.
	/// </summary>
	private int sellCount = 1;
	private int sellValue = 0;
	private Player player;

	void Start () {
		if (ReInput.isReady) {
			player = ReInput.players.GetPlayer(0);
		}
	}

	void OnEnable () {
		sellCount = 1;

		if (!useForBuying) {
			//find first resource we have to display
			for (int i = 0; i < resources.Length; i++) {
				// Selling opens on the first resource with stock. If there is none, curPage keeps
				// its previous value. Setting i to Length ends the loop.
				if (saveManager.GetInt(resources[i].name.ToLower() + "Quantity") > 0) {
					curPage = i;
					i = resources.Length;
				}
			}
		}
		else {
			curPage = 0;
		}
			
		refreshPage();
	}

	void refreshPage () {
		updateCurModel();
		updateDescription();
		updateSellValue();
		updateArrows();
	}

	void Update () {
		// Player is fetched here when Rewired was not yet ready in Start.
		if (player == null) {
			if (!ReInput.isReady) return;
			player = ReInput.players.GetPlayer(0);
		}
		// The else-if allows at most one page step per frame. The index check only bounds the
		// move; arrowLeft or arrowRight may still find no stocked page and stay put.
		if (player.GetButtonDown("PageLeft")) {
			if (curPage > 0) {
				arrowLeft();
				leftButton.Select();
			}
		}
		else if (player.GetButtonDown("PageRight")) {
			if (curPage < resources.Length - 1) {
				arrowRight();
				rightButton.Select();
			}
		}
	}

	public void arrowLeft () {
		if (curPage > 0) {
			int findResource = curPage;
			bool foundResource = false;

			// Searches downward for the nearest stocked entry, or any entry when buying. From
			// curPage 3 with stock only at 1 and 0, it lands on 1. The sound plays even when
			// nothing is found.
			for (int i = findResource - 1; i > -1; i--) {
				if (saveManager.GetInt(resources[i].name.ToLower() + "Quantity") > 0 || useForBuying) {
					findResource = i;
					foundResource = true;
					i = -1;
				}
			}

			sfxManager.sfx.PlayOneShotName("uiDownArrow");
			
			if (!foundResource) return;
			
			curPage = findResource;
			
			// On page 0, updateArrows hides the left arrow, so focus moves to the right arrow
			// after 0.05 seconds.
			if (curPage == 0) {
				StartCoroutine(delaySelect(rightArrow.GetComponent<Button>()));
			}
			
			sellCount = 1;
			refreshPage();
		}
	}

	public void arrowRight () {
		if (curPage < resources.Length - 1) {
			int findResource = curPage;
			bool foundResource = false;
			
			for (int i = findResource + 1; i < resources.Length; i++) {
				if (saveManager.GetInt(resources[i].name.ToLower() + "Quantity") > 0 || useForBuying) {
					findResource = i;
					foundResource = true;
					i = resources.Length;
				}
			}
			
			sfxManager.sfx.PlayOneShotName("uiUpArrow");
			
			if (!foundResource) return;
			
			curPage = findResource;

			if (curPage == resources.Length-1) {
				StartCoroutine(delaySelect(leftArrow.GetComponent<Button>()));
			}
			
			sellCount = 1;
			refreshPage();
		}
	}

	IEnumerator delaySelect (Button btn) {
		yield return new WaitForSeconds(0.05f);
		Debug.Log (btn.name + " SHOULD HAVE BEEN SELECTED");
		btn.Select();
	}

	public void decreaseSellCount () {
		if (sellCount > 1) {
			sellCount--;
			refreshPage();
		}
			
		sfxManager.sfx.PlayOneShotName("uiDownArrow");
	}

	public void increaseSellCount () {
		// The cap is the owned stock when selling and 100 when buying.
		if (sellCount < resourceAmount) {
			sellCount++;
			refreshPage();
		}

		sfxManager.sfx.PlayOneShotName("uiUpArrow");
	}

	public void maximizeSellCount () {
		// This sets the count to resourceAmount even when that is 0.
		sellCount = resourceAmount;
		refreshPage();
		sfxManager.sfx.PlayOneShotName("uiUpArrow");
	}

	void updateSellValue () {
		if (!useForBuying) {
			sellValue = sellCount * resources[curPage].baseValue;
			valueText.color = Color.white;
			valueText.text = sellValue + " Chunks";
		}
		else {
			// Buying costs twice the base value: a base of 5 with a count of 3 sells for 15 and
			// buys for 30. A shortfall only changes the label, and completeTransaction checks
			// again.
			sellValue = sellCount * resources[curPage].baseValue * 2;

			if (chunksManager.chunks >= sellValue) {
				valueText.color = Color.white;
				valueText.text = sellValue + " Chunks";
			}
			else {
				valueText.color = Color.magenta;
				valueText.text = "Not enough chunks!";
			}
		}
	}

	public void completeTransaction () {
		// A zero count returns before any sound.
		if (sellCount == 0) return;

		if (!useForBuying) {
			// Uses the sellValue priced at the last refresh. The saved count is written directly,
			// not through resourcesPage's in-memory quantity.
			int finalAmount = resourceAmount - sellCount;
			chunksManager.chunks += sellValue;

			saveManager.SetInt(resources[curPage].name.ToLower() + "Quantity", finalAmount);

			refreshPage();
		}
		else {
			if (sellValue <= chunksManager.chunks) {
				chunksManager.chunks -= sellValue;

				// Through the resourcesPage instance the count is saved under that row's
				// playerPref key. Without it, the lowercase "Quantity" key here is incremented
				// directly.
				if (resourcesPage.resource) {
					resourcesPage.resource.addResource(resources[curPage].name, sellCount);
				}
				else {
					int i = saveManager.GetInt(resources[curPage].name.ToLower() + "Quantity");
					saveManager.SetInt(resources[curPage].name.ToLower() + "Quantity", i + sellCount);
				}
			}

			refreshPage();
		}

		sfxManager.sfx.PlayOneShotName("uiConfirm");
	}

	void updateArrows () {
		//left arrow
		int leftHighlight = 0;
		bool leftUsed = false;

		if (!useForBuying) {
			// Counting down leaves leftHighlight at the lowest stocked index, and the later upward
			// loop leaves rightHighlight at the highest. With stock at 1 and 4 and curPage 4, the
			// left arrow shows and the right hides.
			for (int i = resources.Length-1; i > -1; i--) {
				if (saveManager.GetInt(resources[i].name.ToLower() + "Quantity") > 0) {
					leftHighlight = i;
					leftUsed = true;
				}
			}
		}
		else {
			leftHighlight = 0;
			leftUsed = true;
		}

		if (curPage <= leftHighlight || leftUsed == false) {
			leftArrow.SetActive(false);
		}
		else {
			leftArrow.SetActive(true);
		}

		//right arrow
		int rightHighlight = 0;
		bool rightUsed = false;

		if (!useForBuying) {
			for (int i = 0; i < resources.Length; i++) {
				if (saveManager.GetInt(resources[i].name.ToLower() + "Quantity") > 0) {
					rightHighlight = i;
					rightUsed = true;
				}
			}
		}
		else {
			rightHighlight = resources.Length-1;
			rightUsed = true;
		}

		if (curPage >= rightHighlight || rightUsed == false) {
			rightArrow.SetActive(false);
		}
		else {
			rightArrow.SetActive(true);
		}
	}

	void updateCurModel () {
		for (int i = 0; i < resources.Length; i++) {
			if (i == curPage) {
				// Unlike resourcesPage, a missing model here is not null-checked, so every entry
				// needs one.
				resources[i].model.SetActive(true);
			}
			else {
				resources[i].model.SetActive(false);
			}
		}
	}

	void updateDescription () {
		string resourceName = resources[curPage].name;
		
		if (!useForBuying) {
			resourceAmount = saveManager.GetInt(resourceName.ToLower() + "Quantity");
			if (sellCount > resourceAmount) sellCount = resourceAmount;
			resourceDescription.text = resourceName + " - " + sellCount + "/" + resourceAmount;
		}
		else {
			resourceAmount = 100;
			if (sellCount > resourceAmount) sellCount = resourceAmount;
			resourceDescription.text = resourceName + " - " + sellCount;
		}
	}
}
