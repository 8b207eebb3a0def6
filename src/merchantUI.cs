/*
 * Shared merchant panel reached through the static ui set in Awake. A merchantNPC fills it with a
 * quest item, a mount or a nothing-for-sale notice, and the buttons end in acceptedOffer or
 * declinedOffer, which close the panel and report the result to that NPC through closedPanel.
 * While the panel is open the player cannot move or aim, and the chunks sidebar is shown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class merchantUI : MonoBehaviour
{
    public static merchantUI ui;
    public GameObject panel;

    public Text title;
    public Text description;
    public Text cost;

    public GameObject declineButton;
    public GameObject purchaseButton;

    public GameObject closeButton;

    bool inUse;
    string curItemName;
    int curCost;
    merchantNPC curNpc;

    /// <summary>
    /// Non-empty only for quest offers; acceptedOffer uses it to choose between advancing mission
    /// progress and renting.
    /// </summary>
    string questProgressId = string.Empty;

    void Awake()
    {
        ui = this;
    }

    public void showQuestUI(merchantNPC.questItem questItem, merchantNPC npc)
    {
        title.text = questItem.titleType + ": " + questItem.name;
        description.text = questItem.description;
        // E.g. a cost of 10 shows "Cost: 10 Chunks".
        cost.text = "Cost: " + questItem.cost + " Chunks";
        curCost = questItem.cost;

        questProgressId = questItem.questProgressId;
        curNpc = npc;
        curItemName = questItem.name;

        setPanelState(true);
    }

    public void showMountUI(merchantNPC.mountItem mount, merchantNPC npc)
    {
        title.text = mount.titleType + ": " + mount.name;
        description.text = mount.description;
        cost.text = "Cost: " + mount.cost + " Chunks";
        curCost = mount.cost;
        questProgressId = string.Empty;
        curNpc = npc;
        curItemName = mount.name;
        setPanelState(true);
    }

    public void showNothingUI(merchantNPC.noItem noItem, merchantNPC npc)
    {
        title.text = noItem.titleType + noItem.name;
        description.text = noItem.description;
        cost.text = string.Empty;
        curCost = 0;
        questProgressId = string.Empty;
        curNpc = npc;
        // An empty item name makes setPanelState show only the close button.
        curItemName = string.Empty;
        setPanelState(true);
    }

    void setPanelState(bool state)
    {
        inUse = state;
        panel.SetActive(state);
        if (controllerTypeManager.usingKeyboard)
        {
            mouseManager.manager.setOverrideState(state);
        }
        if (state)
        {
            sfxManager.sfx.PlayOneShotName("uiTab");
            // Movement and aiming are switched off 0.2 s after opening and back on 0.2 s after
            // closing.
            StartCoroutine(delayControl(false));
            chunksSidebar.bar.showChunksBar();
        }
        else
        {
            sfxManager.sfx.PlayOneShotName("uiSelect");
            StartCoroutine(delayControl(true));
            chunksSidebar.bar.hideChunksBar();
        }

        if (!state)
        {
            chunksSidebar.bar.hideChunksBar();
        }
        // Offers with an item name get purchase and decline buttons, while the nothing notice gets
        // only close; closing hides all three.
        if (curItemName != string.Empty)
        {
            declineButton.SetActive(state);
            purchaseButton.SetActive(state);
            closeButton.SetActive(false);
        }
        else
        {
            declineButton.SetActive(false);
            purchaseButton.SetActive(false);
            if (state)
            {
                closeButton.SetActive(true);
            }
            else
            {
                closeButton.SetActive(false);
            }
        }
    }

    IEnumerator delayControl(bool state)
    {
        yield return new WaitForSeconds(0.2f);
        playerControls.player.GetComponent<playerControls>().playerCanMove(state);
        playerControls.player.GetComponent<playerControls>().playerCanAim(state);
    }

    public void acceptedOffer()
    {
        // E.g. 40 chunks against a cost of 50 declines the offer and shows a notice, leaving
        // chunks untouched.
        if (curCost > chunksManager.chunks)
        {
            declinedOffer();
            notificationManager.notify.showNotification("Not enough chunks", 1.5f, null, false);
            sfxManager.sfx.PlayOneShotName("uiPositive");
            return;
        }
        chunksManager.chunks -= curCost;
        curCost = 0;
        if (questProgressId != string.Empty)
        {
            sideMissionManager.manager.updateMissionProgressWithCompleteCheck(questProgressId);
            notificationManager.notify.showNotification("+1 " + curItemName, 1.5f, null, false);
            sfxManager.sfx.PlayOneShotName("uiNegative");
        }
        else
        {
            notificationManager.notify.showNotification(curItemName + " rented", 1.5f, null, false);
            sfxManager.sfx.PlayOneShotName("uiNegative");
        }

        // The panel closes before the NPC is told, and curNpc is cleared so later calls cannot
        // report to it again.
        setPanelState(false);

        if (curNpc)
        {
            curNpc.closedPanel(true);
        }
        curNpc = null;
    }

    public void declinedOffer()
    {
        setPanelState(false);

        if (curNpc)
        {
            curNpc.closedPanel(false);
        }
        curNpc = null;
        // Clears the offer data; acceptedOffer leaves the name and quest id for the next show call
        // to overwrite.
        curItemName = string.Empty;
        curCost = 0;
        questProgressId = string.Empty;
    }

    public void pressedClose()
    {
        // Acts only while the panel is open, so the NPC is not told about the same close twice.
        if (inUse)
        {
            declinedOffer();
        }
    }
}
