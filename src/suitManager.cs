/*
 * Drives a suit screen of category tabs. updateButton(num) picks a category, shows only its model,
 * fills its title, description and upgrade list, and chooses which tab image counts as active.
 * Update then eases the active tab toward 1.1 scale and the other three toward 0.8 each frame.
 * Start calls updateButton(0) so the tab references exist before Update first reads them. An
 * upgrade is shown bright when its save key holds a value above zero and dimmed otherwise.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class suitManager : MonoBehaviour {
	[System.Serializable]
	public class suitCategory
	{
		public GameObject model;
		public string suitTitle = string.Empty;
		public string description = string.Empty;
		public suitUpgrades[] upgrades;
	}
	[System.Serializable]
	public class suitUpgrades
	{
		public string upgradeName;
		public string upgradePref;
	}

	public Image targetingButton;
	public Image shieldButton;
	public Image speedButton;
	public Image agilityButton;
	public Image targetingLine;
	public Image shieldLine;
	public Image speedLine;
	public Image agilityLine;

	/// <summary>
	/// The enlarged tab; it and the three inactive tab fields are set only inside updateButton.
	/// </summary>
	private Image targetButton;
	public Text[] upgradeText;
	public Text upgradeTitle;
	private Image inactiveButton1;
	private Image inactiveButton2;
	private Image inactiveButton3;

	public Text itemTitle;
	public Text itemDescription;
	public suitCategory[] categories;

	/// <summary>
	/// Starts at 0, so the first updateButton(0) from Start plays no click sound.
	/// </summary>
	int currentButton;
	float tabLerpSpeed = 16.0f;
	public AudioClip clickSound;

	string targetingTitle = "Visor";
	string targetingDescription = "Keeps the air in and the death out. Also equipped with basic life support visualization systems and enemy auto-targeting software.";

	string shieldTitle = "Shield Lvl 1";
	string shieldDescription = "Everyone wants to keep their limbs. Shields do just that. If your shield goes down, you go down with it.";

	string speedTitle = "Speed Lvl 1";
	string speedDescription = "Sometimes you need to run. Sometimes you need to run FAST. This suit is packed with synthetic muscle fibers that track and coordinate with your natural movements.";

	string agilityTitle = "Agility Lvl 1";
	string agilityDescription = "A planets gravity just isn't enough. Let these boots do the work for you by delivering a small explosive thrust into the ground to aid your jump. Reach for the stars!";




	public panelAnimator pAnim;
	// Use this for initialization
	void Start () {
		updateButton(0);

	}
	

	// Update is called once per frame
	void Update () {
	
		// Uses unscaled time so the tabs still animate while the game is paused; at 60 fps each
		// frame covers about 16/60 ≈ 27% of the remaining gap.
		targetButton.rectTransform.localScale = Vector3.Lerp (targetButton.rectTransform.localScale, Vector3.one * 1.1f, tabLerpSpeed * Time.unscaledDeltaTime);

		inactiveButton1.rectTransform.localScale = Vector3.Lerp(inactiveButton1.rectTransform.localScale, Vector3.one * 0.8f, tabLerpSpeed * Time.unscaledDeltaTime);
		inactiveButton2.rectTransform.localScale = Vector3.Lerp(inactiveButton2.rectTransform.localScale, Vector3.one * 0.8f, tabLerpSpeed * Time.unscaledDeltaTime);
		inactiveButton3.rectTransform.localScale = Vector3.Lerp(inactiveButton3.rectTransform.localScale, Vector3.one * 0.8f, tabLerpSpeed * Time.unscaledDeltaTime);
	}

	public void updateButton(int num)
	{
		// The click only plays when the selection actually changes, so pressing the current tab
		// again is silent.
		if(currentButton != num)
			GetComponent<AudioSource>().PlayOneShot(clickSound);
		
		itemTitle.text = string.Empty;
		itemDescription.text = string.Empty;
		currentButton = num;
		targetingLine.enabled = false;
		shieldLine.enabled = false;
		speedLine.enabled = false;
		agilityLine.enabled = false;

		for(int i = 0; i < categories.Length; i++)
		{
			if(i == num)
				categories[i].model.SetActive(true);
			else
				categories[i].model.SetActive(false);
		}

		if(num == 0)
		{
			targetButton = targetingButton;
			inactiveButton1 = shieldButton;
			inactiveButton2 = speedButton;
			inactiveButton3 = agilityButton;
	
			targetingLine.enabled = true;
		}
		if(num == 1)
		{
			targetButton = shieldButton;
			inactiveButton1 = targetingButton;
			inactiveButton2 = speedButton;
			inactiveButton3 = agilityButton;

			shieldLine.enabled = true;

		}
		if(num == 2)
		{
			targetButton = agilityButton;
			inactiveButton1 = shieldButton;
			inactiveButton2 = speedButton;
			inactiveButton3 = targetingButton;

			agilityLine.enabled = true;
		}

		itemTitle.text = categories[num].suitTitle;
		itemDescription.text = categories[num].description;
		upgradeTitle.enabled = true;

		// Text slots beyond the category's upgrade count are cleared; with three slots and two
		// upgrades, the third slot shows nothing.
		for(int i = 0; i < upgradeText.Length; i++)
		{
			if(i < categories[num].upgrades.Length)
			{
				upgradeText[i].text = categories[num].upgrades[i].upgradeName;
				if(saveManager.GetInt(categories[num].upgrades[i].upgradePref) > 0)
				{
					upgradeText[i].color = Color.white;
				}
				else
				{
					// Alpha 0.25 marks an upgrade the save data has not unlocked.
					upgradeText[i].color = new Vector4(1.0f, 1.0f, 1.0f, 0.25f);
				}
			}
			else
			{
				upgradeText[i].text = string.Empty;
			}
		}
	}


	/// <summary>
	/// Restarts the panel animation: reset first, then animate after 0.05 seconds so the reset
	/// state is in place first.
	/// </summary>
	IEnumerator animatePanel()
	{
		
		pAnim.resetPanel();
		yield return new WaitForSeconds(0.05f);
		pAnim.animatePanel();
		
	}
}
