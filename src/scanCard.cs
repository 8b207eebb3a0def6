/*
 * Shows one scan as a card in a catalog grid. addInfo fills the labels and icon from a
 * catalogPage.scanInfo; given null, it blanks the card and hides its outlines and button.
 * selectBox recolors the outlines, and when selecting it passes the stored scan to the parent
 * catalogPage's info box. The parent is looked up again in addInfo because addInfo can run before
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class scanCard : MonoBehaviour {
	public Text scanTitle;
	public Text dataType;
	public Text suggestedUse;
	public Image typeIcon;
	public Button button;
	public Image[] outline;
	
	private bool selected;
	/// <summary>
	/// Holds the last non-null scan given to addInfo; addInfo(null) leaves it unchanged.
	/// </summary>
	private catalogPage.scanInfo currentScan;
	private catalogPage cPage;
	
	void Start () {
		cPage = transform.parent.GetComponent<catalogPage>();
	}
	
	void Update () {
		
	}
	
	public void clearInfo () {
		addInfo(null);
	}
	
	public void addInfo (catalogPage.scanInfo scanInfo) {
		if (!cPage) cPage = transform.parent.GetComponent<catalogPage>();
		
		if (scanInfo == null) {
			scanTitle.text = string.Empty;
			dataType.text = string.Empty;
			suggestedUse.text = string.Empty;
			// The Vector4 converts implicitly to Color, here opaque white.
			scanTitle.color = new Vector4(1f, 1f, 1f, 1f);
			typeIcon.sprite = null;
			typeIcon.color = Color.clear;
			// selectBox(false) only resets outline colours and never reaches updateInfoBox, so
			// clearing a card does not touch the info box.
			selectBox(false);
			
			for (int i = 0; i < outline.Length; i++) {
				outline[i].enabled = false;
			}
			
			button.enabled = false;
			button.GetComponent<Image>().color = Color.clear;
		}
		else {
			currentScan = scanInfo;
			
			scanTitle.text = scanInfo.name;
			dataType.text = scanInfo.dataType;
			suggestedUse.text = "Use: " + scanInfo.use;
			
			// The icon comes from the scan's species, not its data type.
			typeIcon.sprite = cPage.GetIconForType(scanInfo.species);
			
			// Rare scans use the same blue as the selection outline; common scans are white.
			if (scanInfo.rare) {
				scanTitle.color = new Vector4(0f, 0.5f, 1f, 1f);
				typeIcon.color = new Vector4(0f, 0.5f, 1f, 1f);
			}
			else {
				scanTitle.color = Color.white;
				typeIcon.color = Color.white;
			}
			
			for (int i = 0; i < outline.Length; i++) {
				outline[i].enabled = true;
			}
			
			button.enabled = true;
			button.GetComponent<Image>().color = Color.white;
		}
	}
	
	public void selectBox (bool state) {
		selected = state;
		
		for (int i = 0; i < outline.Length; i++) {
			if (selected) {
				outline[i].color = new Vector4(0f, 0.5f, 1f, 1f);
			}
			else {
				outline[i].color = new Vector4(1f, 1f, 1f, 1f);
			}
		}
		
		if (selected && cPage) {
			cPage.updateInfoBox(currentScan);
		}
	}
}
