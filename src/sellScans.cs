/*
 * Lists catalog scans in pages so they can be sold for chunks. refreshPage loads every scan from
 * catalogPage.catalog, totals the value of non-rare scans, fills the slots for curPage, updates
 * the arrows and clears any selection. For controller users it also focuses the first slot. It
 * runs on enable and after every sale. Selecting a slot stores selectedScan and shows its price.
 * sellSingleScan removes that scan and sellAllCommons removes every non-rare one; both add the
 * value to chunksManager.chunks. Paging uses D-pad buttons or a stick flick, gated by canPage.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using Rewired;

public class sellScans : MonoBehaviour {
	[System.Serializable]
	public class scanSlot {
		public Text slotText;
		public Image slotButton;
		/// <summary>
		/// Null marks an empty slot; clickedOnScan and checkForControllerSelect test it.
		/// </summary>
		internal catalogPage.scanInfo slotScan;
		public scanLines lines;
	}

	public scanSlot[] scans;
	public GameObject leftArrow;
	public GameObject rightArrow;
	public Text singleValue;
	public Text commonValue;
	public GameObject singleSellButton;
	public GameObject commonSellButton;
	public Text commonNote;
	public Color selectedColor;
	public Button selectOnSell;
	
	private catalogPage.scanInfo[] allScans;
	private int curPage;
	private int allCommonsValue;
	private int selectedValue;
	private catalogPage.scanInfo selectedScan;
	private Player player;
	/// <summary>
	/// Latches a stick flick so one push turns one page. The stick must return within ±0.1 before
	/// another flick counts.
	/// </summary>
	private bool moved = false;
	private bool usingController = false;
	private bool canPage = true;

	void OnEnable () {
		curPage = 0;
		refreshPage();

		if (ReInput.isReady) {
			player = ReInput.players.GetPlayer(0);
		}
	}

	public void setCanPage (bool state) {
		canPage = state;
	}

	void Update () {
		if (player != null) {
			if (canPage) {
				if (player.GetButtonDown("DpadLeft")) {
					doLeftArrow();
					usingController = true;
				}
				if (player.GetButtonDown("DpadRight")) {
					doRightArrow();
					usingController = true;
				}
				if (player.GetAxis("MoveVertical") > 0.5f || player.GetAxis("MoveVertical") < -0.5f) {
					usingController = true;
				}

				if (moved == false) {
					if (player.GetAxis("MoveHorizontal") > 0.5f) {
						moved = true;
						doRightArrow();
						usingController = true;
					}
					if (player.GetAxis("MoveHorizontal") < -0.5f) {
						moved = true;
						doLeftArrow();
						usingController = true;
					}
				}
				else {
					if (player.GetAxis("MoveHorizontal") < 0.1f && player.GetAxis("MoveHorizontal") > -0.1f) {
						moved = false;
					}
				}
			}
		}
	}

	public void doLeftArrow () {
		if (curPage > 0) {
			curPage--;
			updateArrows();
			displayScans();
			clearSelections();
			checkForControllerSelect();
			sfxManager.sfx.PlayOneShotName("uiDownArrow");
		}
	}

	public void doRightArrow () {
		if (allScans == null) return;
		int curLength = scans.Length;

		// With 5 slots and 12 scans, pages 0 and 1 pass (0<7, 5<7) and page 2 fails (10<7), so
		// page 2 shows scans 10–11. With exactly 10 scans, page 1 fails (5<5), so there is no
		// empty page.
		if (curPage * curLength < allScans.Length - curLength) {
			curPage++;
			updateArrows();
			displayScans();
			clearSelections();
			checkForControllerSelect();
			sfxManager.sfx.PlayOneShotName("uiUpArrow");
		}
	}

	void updateArrows () {
		if (allScans == null) return;
		int curLength = scans.Length;

		if (curPage == 0) {
			leftArrow.SetActive(false);
		}
		else {
			leftArrow.SetActive(true);
		}

		if (curPage * curLength < allScans.Length - curLength) {
			rightArrow.SetActive(true);
		}
		else {
			rightArrow.SetActive(false);
		}
	}

	void getAllScans () {
		if (catalogPage.catalog != null) {
			allScans = catalogPage.catalog.getAllScans();
		}
	}

	void getCommonScansValue () {
		if (allScans == null) return;
		int curTotal = 0;
		for (int i = 0; i < allScans.Length; i ++) {
			if (!allScans[i].rare) {
				curTotal += allScans[i].value;
			}
		}
		allCommonsValue = curTotal;

		if (allCommonsValue > 0) {
			commonValue.text = "Value: " + allCommonsValue + " Chunks";
			commonSellButton.SetActive(true);
		}
		else {
			commonValue.text = string.Empty;
			commonSellButton.SetActive(false);
		}
	}

	void displayScans () {
		// allScans stays null until catalogPage.catalog exists. Only the first slot shows the
		// message, and the other slots keep their text.
		if (allScans == null) {
			scans[0].slotText.color = Color.white;
			scans[0].slotText.text = "You have no scans to sell.";
			Debug.Log("Scans are not available yet.");
			return;
		}

		int curScanNum = 0;
		int commonsNum = 0;
		Color rareCol = new Vector4(0f, 0.5f, 1f, 1f);
		Color commonCol = Color.white;


		for (int i = 0; i < scans.Length; i++) {
			// Slot i on page p shows scan index p times the slot count plus i.
			curScanNum = curPage * scans.Length + i;
			
			if (curScanNum < allScans.Length) {
				scans[i].slotScan = allScans[curScanNum];
				
				if (allScans[curScanNum].rare) {
					scans[i].slotText.color = rareCol;
					scans[i].slotText.text = allScans[curScanNum].name + " - " + allScans[curScanNum].dataType;
				}
				else {
					scans[i].slotText.color = commonCol;
					scans[i].slotText.text = allScans[curScanNum].name + " - " + allScans[curScanNum].use;
					commonsNum++;
				}
			}
			else {
				scans[i].slotText.text = string.Empty;
				scans[i].slotScan = null;
			}
		}

		if (commonsNum == 0) {
			commonNote.enabled = false;
		}
		else {
			commonNote.enabled = true;
		}

		// With an empty list, focus moves to selectOnSell after 0.1 seconds.
		if (allScans.Length == 0) {
			scans[0].slotText.color = Color.white;
			scans[0].slotText.text = "You have no scans to sell.";

			StartCoroutine(delaySelect());
		}
	}

	IEnumerator delaySelect () {
		yield return new WaitForSeconds(0.1f);
		selectOnSell.Select();
	}

	public void clickedOnScan (int num) {
		if (scans[num].slotScan != null) {
			selectedSlot(num);
			sfxManager.sfx.PlayOneShotName("uiSelect");
		}
	}

	public void selectedSlot (int num) {
		clearSelections();

		for (int i = 0; i < scans.Length; i++) {
			bool hasScanAtNum = false;

			if (scans[i].slotScan != null) {
				hasScanAtNum = true;
			}
			
			if (i != num) {
				scans[i].lines.updateSelected(false, hasScanAtNum);
			}
			else {
				scans[i].lines.updateSelected(true, hasScanAtNum);
			}
		}

		selectedScan = scans[num].slotScan;
		// Expects the slot to hold a scan; clickedOnScan checks this first, but a direct call on
		// an empty slot throws here.
		selectedValue = selectedScan.value;
		singleValue.text = "Value: " + selectedValue + " Chunks";
		singleSellButton.SetActive(true);
	}

	void clearSelections () {
		for (int i = 0; i < scans.Length; i++) {
			bool hasScanAtNum = false;

			if (scans[i].slotScan != null) {
				hasScanAtNum = true;
			}
			
			scans[i].lines.updateSelected(false, hasScanAtNum);
		}

		singleValue.text = string.Empty;
		singleSellButton.SetActive(false);
		selectedScan = null;
	}

	public void sellSingleScan () {
		if (usingController) {
			// With a controller, focus moves to selectOnSell before the sale is handled.
			selectOnSell.Select();
		}

		if (selectedScan == null) return;
		sfxManager.sfx.PlayOneShotName("uiConfirm");

		// The value is read before the scan is removed from the catalog.
		int value = selectedScan.value;
		catalogPage.catalog.removeScanByData(selectedScan);
		addChunks(value);
		refreshPage();
	}

	public void sellAllCommons () {
		if (usingController) {
			selectOnSell.Select();
		}

		int value = 0;
		// Expects refreshPage to have loaded allScans. The sound plays whenever any scans exist,
		// even if all are rare and the total is 0.
		if (allScans.Length > 0) {
			sfxManager.sfx.PlayOneShotName("uiConfirm");
		}
		for (int i = 0; i < allScans.Length; i++) {
			if (!allScans[i].rare) {
				value += allScans[i].value;
				catalogPage.catalog.removeScanByData(allScans[i]);
			}
		}
		addChunks(value);
		// Returns to page 0 because removing the commons shortens the list.
		curPage = 0;
		refreshPage();
	}

	void addChunks (int amount) {
		chunksManager.chunks += amount;
	}

	void refreshPage () {
		getAllScans();
		getCommonScansValue();
		displayScans();
		updateArrows();
		clearSelections();
		checkForControllerSelect();
	}

	void checkForControllerSelect () {
		// Focus moves only when the first slot holds a scan; any current selection is cleared
		// before the slot button is selected.
		if (controllerTypeManager.usingController && scans[0].slotScan != null) {
			if (EventSystem.current.currentSelectedGameObject != null) {
				EventSystem.current.SetSelectedGameObject(null);
			}
			scans[0].slotButton.GetComponent<Button>().Select();
		}
	}
}
