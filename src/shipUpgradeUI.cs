using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Station shop screen that switches between the choose, upgrade and sell pages and leaves to the
/// starmap or a station scene.
/// </summary>
public class shipUpgradeUI : MonoBehaviour {

    public static shipUpgradeUI ui;
    
    public GameObject choosePage;
    public GameObject upgradePage;
    public GameObject sellPage;

    public GameObject bg;
    public GameObject closeTab;
    public GameObject titleTab;
    public GameObject fader;
    public GameObject hullBar;
    public GameObject fuelBar;

    public GameObject scaler;

    public Text repairCost;
    public Text refuelCost;

    public Text shopTitle;

    public repairRefuel rr;

    private string activePage = string.Empty;

    Rewired.Player player;

	void Start () {
        // Keeps the first instance as the static reference; later instances do not replace it.
        if (!ui) ui = this;

        // Everything starts hidden and the menu opens after a one-second delay, giving the scene
        // time to fade in.
        closeUpgradeMenu();
        StartCoroutine(delayOpen());
        rr.calculateCosts();

        // Input is only read once Rewired is ready; if it is not ready at Start, player stays null
        // and Cancel is never handled.
        if (Rewired.ReInput.isReady)
        {
            player = Rewired.ReInput.players.GetPlayer(0);
        }
	}

    IEnumerator delayOpen()
    {
        yield return new WaitForSeconds(1);
        scaler.SetActive(true);
        openUpgradeMenu();
    }

	void Update () {

        if (player != null)
        {
            if (player.GetButtonDown("Cancel") || player.GetButtonDown("UICancel"))
            {
                // Cancel steps back to the choose page from a sub-page, and leaves the shop only
                // from the choose page.
                if (activePage != "choose")
                {
                    openUpgradeMenu();
                }
                else
                {
                    closeScene();
                }
            }
        }
	}

    public void closeButton()
    {
        chunksSidebar.bar.hideChunksBar();
    }

    void toggleUpgradeMenu(bool state)
    {
        upgradePage.SetActive(state);
    }

    void toggleChoosePage(bool state)
    {
        choosePage.SetActive(state);
        // Repair and refuel prices belong to the choose page, so they are shown and hidden with
        // it.
        repairCost.enabled = state;
        refuelCost.enabled = state;
    }

    void toggleSellPage(bool state)
    {
        sellPage.SetActive(state);
    }

    public void openUpgradePage()
    {
        activePage = "upgrade";

        sfxManager.sfx.PlayOneShotName("uiTab");

        toggleChoosePage(false);
        toggleUpgradeMenu(true);
        toggleSellPage(false);
        chunksSidebar.bar.showChunksBar();

        shopTitle.text = "SHIP UPGRADES";
    }

    public void openSellPage()
    {
        activePage = "sell";

        sfxManager.sfx.PlayOneShotName("uiTab");

        toggleChoosePage(false);
        toggleUpgradeMenu(false);
        toggleSellPage(true);
        chunksSidebar.bar.showChunksBar();

        shopTitle.text = "SELL SCANS";
    }

    /// <summary>
    /// activePage is not set here, so the Cancel handling still sees the previous page.
    /// </summary>
    public void openChoosePage()
    {
        sfxManager.sfx.PlayOneShotName("uiTab");

        toggleChoosePage(true);
        toggleUpgradeMenu(false);
        toggleSellPage(false);
        chunksSidebar.bar.showChunksBar();

        // Costs are recalculated on return because upgrades or sales may have changed them.
        rr.calculateCosts();

        shopTitle.text = "SHIP UPGRADES";
    }

    public void openUpgradeMenu()
    {
        activePage = "choose";

        toggleChoosePage(true);
        toggleUpgradeMenu(false);
        toggleSellPage(false);

        bg.SetActive(true);
        closeTab.SetActive(true);
        titleTab.SetActive(true);
        hullBar.SetActive(true);
        fuelBar.SetActive(true);
        chunksSidebar.bar.showChunksBar();
    }

    public void closeUpgradeMenu()
    {
        toggleUpgradeMenu(false);
        toggleChoosePage(false);
        toggleSellPage(false);

        bg.SetActive(false);
        closeTab.SetActive(false);
        titleTab.SetActive(false);

        // Guarded because this runs from Start, when the sidebar may not exist yet.
        if (chunksSidebar.bar)
            chunksSidebar.bar.hideChunksBar();
    }

    public void closeScene()
    {
        sfxManager.sfx.PlayOneShotName("uiSelect");

        closeUpgradeMenu();
        StartCoroutine(loadGen());
    }

    IEnumerator loadGen()
    {
        fader.BroadcastMessage("doFadeOut");
        // Waits slightly longer than the fade so the scene loads after the screen is dark.
        yield return new WaitForSeconds(1.1f);
        SceneManager.LoadScene("starmap");
    }

    public void closeAndLand()
    {
        sfxManager.sfx.PlayOneShotName("uiSelect");

        closeUpgradeMenu();
        StartCoroutine(loadGenStation());
    }

    IEnumerator loadGenStation()
    {
        fader.BroadcastMessage("doFadeOut");
        yield return new WaitForSeconds(1.1f);
        if(storyManager.story.atMasonStation){
            // Story ids 14 to 20 at this station load a chapter scene instead of the normal
            // station.
            if (storyManager.storyId > 13 && storyManager.storyId < 21)
            {
                SceneManager.LoadScene("chapter3-3");
            }
            else
            {
                SceneManager.LoadScene("masonStation");
            }
        }
        else
        {
            SceneManager.LoadScene("genStation");
        }
    }

}
