using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Rewired;

// Manages the trading menu UI and state.
public class traderUI : MonoBehaviour
{

	public Text refuelCostText;
	public Text repairCostText;

	public GameObject bg;
	public GameObject choosePage;
	public GameObject title;
	public GameObject close;
	public GameObject sell;
	public GameObject buy;

	public GameObject[] starmapObjects;

	public hostileManager hManager;
	public repairRefuel rr;

	// Static
	public static traderUI ui = null;
	public static bool usingMenu = false;

	// Rewired
	private Player player;

	// Internal vars
	private GameObject targetShop;

	void OnEnable()
	{
		// Sets the static
		if (ui == false) ui = this;
	}

	// Use this for initialization
	void Start()
	{
		// Close the menu initially.
		closeTradingMenu(false);

		// Grab a reference to the Rewired player.
		if (ReInput.isReady) player = ReInput.players.GetPlayer(0);
	}

	// Update is called once per frame
	void Update()
	{
		// Mothership interaction, both the button toggle and the pause auto-close, only runs while
		// a controller is in use; with keyboard or mouse this whole method does nothing.
		bool bEnableMothershipInteraction = true;

		// Check if using a controller.
		if (controllerTypeManager.usingController == false) bEnableMothershipInteraction = false;

		// If all the checks are good...
		if (bEnableMothershipInteraction == true)
		{
			if (player != null)
			{
				// Check for the menu opening/closing inputs.
				if (usingMenu == true && pauseManager.IsPaused == false)
				{
					// Action, Cancel and UICancel all step back one level: from a sub page to the
					// choose page, and from the choose page to closed.
					if (player.GetButtonDown("Action") || player.GetButtonDown("Cancel") || player.GetButtonDown("UICancel"))
					{
						// If the choose page is active, close the menu.  Otherwise, reopen the choose menu.
						if (choosePage.activeSelf) StartCoroutine(delayCloseTradingMenu());
						else StartCoroutine(delayShowChooseMenu());
					}
				}
			}

			// Check if the menu is open while the game is paused and not on the starmap, close it.
			if (usingMenu == true && (Time.timeScale < 0.1f) && SceneManager.GetActiveScene().name != "starmap")
			{
				// Passing false means closing because of a pause never calls choseTradeNo on the
				// hostile manager.
				closeTradingMenu(false);
			}
		}
	}

	// Need to add a couple frames because timing issues with rewired input system.  So this method just allows this to happen.
	IEnumerator delayShowChooseMenu()
	{
		// Waiting to end of frame keeps the button press that triggered this from being read again
		// by a menu opened in the same frame.
		yield return new WaitForEndOfFrame();
		openChooseMenu();
	}

	// Need to add a couple frames because timing issues with rewired input system.  So this method just allows this to happen.
	IEnumerator delayCloseTradingMenu()
	{
		yield return new WaitForEndOfFrame();
		closeTradingMenu(true);
	}

	/// <summary>
	/// The shop is kept so closeTradingMenu can call deactivateShop on its resourceShopManager; the
	/// object must carry that component.
	/// </summary>
	public void openShop(GameObject tgt)
	{
		targetShop = tgt;
		openChooseMenu();
	}

	public void openChooseMenu()
	{
		Debug.Log("CHOOSE MENU OPENED");
		usingMenu = true;
		bg.SetActive(true);
		title.SetActive(true);
		close.SetActive(true);
		choosePage.SetActive(true);
		sell.SetActive(false);
		buy.SetActive(false);
		refuelCostText.enabled = true;
		repairCostText.enabled = true;

		// Show the chunk bar so users can make trades with it now.
		chunksSidebar.bar.showChunksBar();

		// Recalculate repair/refuel total costs.
		rr.calculateCosts();

		// Only enable if we are on the starmap level because travel is disabled.
		if (SceneManager.GetActiveScene().name == "starmap")
		{
			// Travel buttons are shown only on the scene named "starmap"; a renamed scene would
			// hide them everywhere.
			setStarmapButtonState(true);
		}
		else
		{
			// If not on starmap, make sure these buttons are disabled.
			setStarmapButtonState(false);
		}

	}

	// Sets state of certain buttons BECAUSE we need the traveling disabled for non-starmap scenes.
	private void setStarmapButtonState(bool state)
	{
		// Every entry must be assigned, because a null entry throws and stops the remaining
		// buttons from being set.
		for (int i = 0; i < starmapObjects.Length; i++)
		{
			starmapObjects[i].SetActive(state);
		}
	}

	public void openBuyMenu()
	{
		usingMenu = true;
		bg.SetActive(true);
		title.SetActive(true);
		close.SetActive(true);
		choosePage.SetActive(false);
		sell.SetActive(false);
		buy.SetActive(true);
		refuelCostText.enabled = false;
		repairCostText.enabled = false;

		// Show the chunk bar so users can make trades with it now.
		chunksSidebar.bar.showChunksBar();
	}

	public void openSellMenu()
	{
		Debug.Log("Trading menu opened");
		usingMenu = true;
		bg.SetActive(true);
		title.SetActive(true);
		close.SetActive(true);
		choosePage.SetActive(false);
		sell.SetActive(true);
		buy.SetActive(false);
		refuelCostText.enabled = false;
		repairCostText.enabled = false;

		// Show the chunk bar so users can make trades with it now.
		chunksSidebar.bar.showChunksBar();
	}

	// Closes any of the trading menus and may or may not load cantina scene.
	public void closeTradingMenu(bool doLoad)
	{
		// If not already closed...
		if (usingMenu == true)
		{
			Debug.Log("Trading menu closed");
			// The flag is cleared first, so a second close call, such as the one from Start, does
			// nothing.
			usingMenu = false;

			// Call the trade shop
			if (targetShop) targetShop.GetComponent<resourceShopManager>().deactivateShop();

			// Disable the BG, title, close, choose, sell, and buy reference objects.
			bg.SetActive(false);
			title.SetActive(false);
			close.SetActive(false);
			choosePage.SetActive(false);
			sell.SetActive(false);
			buy.SetActive(false);
			refuelCostText.enabled = false;
			repairCostText.enabled = false;

			// Load the cantina scene.
			if (doLoad == true)
			{
				// Only an explicit close made with doLoad set reports the declined trade.
				hManager.choseTradeNo();
			}

			// Hide the chunk bar.
			if (chunksSidebar.bar != null) chunksSidebar.bar.hideChunksBar();
		}
	}
}
