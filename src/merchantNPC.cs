/*
 * Runs a merchant that either sells the quest item matching one of the player's saved side
 * missions or rents one randomly chosen mount, opening merchantUI when clicked from within 7
 * units. showMessage decides what to offer and hands it, with this NPC, to merchantUI, which
 * reports back through closedPanel; canUse and showingMessage stop repeat opens. A map icon is
 * toggled by player distance twice a second in FixedUpdate, and accepting a trade can lock the
 * merchant and reveal or spawn the mount.
 */
using System.Collections;
using Rewired;
using UnityEngine;

public class merchantNPC : MonoBehaviour
{
    public SpriteRenderer merchantIcon;

    public merchantTypes merchantType;

    public enum merchantTypes
    {
        quest,
        mount
    };

    [System.Serializable]
    public class questItem
    {
        public string name = string.Empty;
        public string description = string.Empty;
        public string questProgressId = string.Empty;
        public int cost = 10;
        public string titleType = "For Sale";
    }
    /// <summary>
    /// Matched against saved missions by questProgressId; only one item is offered at a time.
    /// </summary>
    public questItem[] questItems;

    [System.Serializable]
    public class mountItem
    {
        public bool spawnOnlyOnAccept;
        public string name = "Mount";
        public string description = "A nice mount.";
        public int cost = 50;
        public string titleType = "For Rent";
    }

    [System.Serializable]
    public class mount
    {
        public GameObject mountObject;
        public bool spawnOnlyOnAccept;
        public string name = "Mount";
        public string description = "A nice mount";
        public int cost = 50;
        public string titleType = "For Rent";
    }
    public mount[] mounts;
    public Transform mountPosition;
    public GameObject activateOnAccept;
    mountItem mountInfo;
    bool canUse = true;

    Rewired.Player player;
    questItem curQuestItem;

    bool showingMessage;
    bool showingIcon;

    float checkCounter;

    public bool lockOnAccept = true;

    enemyAnimator enemyAnim;
    bool setTarget;

    GameObject tempSpawn;

    void Start()
    {
        tag = "Untagged";
        // Created here so showMountUI has data before setupRandomMount fills it; until then it
        // holds the mountItem defaults.
        mountInfo = new mountItem();
        enemyAnim = GetComponent<enemyAnimator>();
        if (merchantType == merchantTypes.mount)
        {
            StartCoroutine(setupRandomMount());
        }
    }

    /// <summary>
    /// After one second, picks a mount: one that is not spawnOnlyOnAccept is placed now with its
    /// saddle hidden until a trade is accepted, otherwise its prefab waits in tempSpawn for
    /// closedPanel.
    /// </summary>
    IEnumerator setupRandomMount()
    {
        yield return new WaitForSeconds(1);
        // Integer Random.Range excludes the upper bound, so with 3 mounts rand is 0, 1 or 2.
        int rand = Random.Range(0, mounts.Length);
        if (!mounts[rand].spawnOnlyOnAccept)
        {
// The rotation is the parent's Euler angles turned 90 degrees back on Y, the same one closedPanel
// uses, so this needs a parent.
GameObject temp = (GameObject)Instantiate(mounts[rand].mountObject, mountPosition.position, Quaternion.Euler((transform.parent.eulerAngles - new Vector3(0, 90, 0))));
            activateOnAccept = temp.GetComponent<mountSaddle>().getMountSaddle();
            activateOnAccept.SetActive(false);
        }
        else
        {
            tempSpawn = mounts[rand].mountObject;
        }

        mountInfo.name = mounts[rand].name;
        mountInfo.description = mounts[rand].description;
        mountInfo.cost = mounts[rand].cost;
        mountInfo.spawnOnlyOnAccept = mounts[rand].spawnOnlyOnAccept;
        mountInfo.titleType = mounts[rand].titleType;
    }

    void findMissionItem()
    {
        sideMissionManager.savedMission[] savedMissions = sideMissionManager.manager.getSavedMissions();
        // Cleared first so a match from an earlier call does not linger once its mission is gone.
        curQuestItem = null;
        if (savedMissions != null)
        {
            // Takes the first quest item matching a saved mission, in saved-mission order; setting
            // both indices to their lengths ends both loops. With no match, curQuestItem stays null.
            for (int i = 0; i < savedMissions.Length; i++)
            {
                for (int o = 0; o < questItems.Length; o++)
                {
                    if (questItems[o].questProgressId == savedMissions[i].progressId)
                    {
                        curQuestItem = questItems[o];
                        i = savedMissions.Length;
                        o = questItems.Length;
                    }
                }
            }
        }
    }

    void Update()
    {
        // Points the head at the player once; without an enemyAnimator the flag is set right away
        // so the check stops running.
        if (!setTarget)
        {
            if (enemyAnim)
            {
                if (playerControls.player)
                {
                    enemyAnim.setHeadTarget(playerControls.player.transform);
                    setTarget = true;
                }
            }
            else
            {
                setTarget = true;
            }
        }

        if (showingMessage)
        {
            // Pausing closes an open panel through merchantUI, which then reports back via
            // closedPanel.
            if (pauseManager.IsPaused )
            {
                showingMessage = false;
                merchantUI.ui.pressedClose();
            }
        }
        if (Input.GetMouseButtonDown(0))
        {
            checkScreen();
        }



        // The Rewired player is fetched lazily once ReInput is ready; after that, Cancel closes an
        // open panel.
        if (player != null)
        {
            if (player.GetButtonDown("Cancel") && showingMessage)
            {
                merchantUI.ui.pressedClose();
            }
        }
        else
        {
            if (ReInput.isReady)
            {
                player = ReInput.players.GetPlayer(0);
            }
        }
    }

    /// <summary>
    /// Takes the camera from cameraManager or by object path, then raycasts 100 units from the
    /// mouse; the tap counts only if this object's collider is the first hit and the camera is
    /// under 7 units from the merchant.
    /// </summary>
    void checkScreen()
    {
        Camera cam = null;
        if (MonoBehaviourSingleton<cameraManager>.Instance != null && MonoBehaviourSingleton<cameraManager>.Instance.cam != null)
        {
            cam = MonoBehaviourSingleton<cameraManager>.Instance.cam;
        }
        else
        {
            GameObject tempOb = GameObject.Find("Player/Main Camera");
            if (tempOb)
            {
                cam = tempOb.GetComponent<Camera>();
            }
        }

        if (cam == null)
        {
            Debug.LogError("Merchant NPC couldn't find camera!");
            return;
        }

        Ray ray = cam.ScreenPointToRay((Input.mousePosition));
        RaycastHit hit;

        if (Physics.Raycast(ray.origin, ray.direction, out hit, 100))
        {
            // Distance is measured from the ray origin, the camera, to the merchant, not to the
            // hit point.
            float dist = Vector3.Distance(ray.origin, transform.position);
            if (dist < 7)
            {
                if (hit.collider == gameObject.GetComponent<Collider>())
                {
                    doTapEvent();
                }
            }
        }
    }

    void FixedUpdate()
    {
        if (canUse)
        {
            checkCounter += Time.fixedDeltaTime;

            // Checks icon range every 0.5 s of fixed time; once canUse is false the icon is no
            // longer refreshed.
            if (checkCounter > 0.5f)
            {
                checkCounter = 0;
                checkIcon();
            }
        }
    }

    void checkIcon()
    {
        // The icon shows within 25 units of the player, and setIconState runs only when that state
        // changes.
        if (Vector3.Distance(transform.position, playerControls.player.transform.position) < 25)
        {
            if (!showingIcon)
            {
                setIconState(true);
            }
        }
        else
        {
            if (showingIcon)
            {
                setIconState(false);
            }
        }
    }

    void setIconState(bool state)
    {
        showingIcon = state;
        merchantIcon.enabled = state;
    }

    /// <summary>
    /// Entry point for callers that raycast themselves, with the same 7-unit limit as checkScreen.
    /// </summary>
    public void doRaycastEvent(float dist)
    {
        if (dist < 7)
        {
            doTapEvent();
        }
    }

    void doTapEvent()
    {
        if (canUse)
        {
            showMessage();
        }
    }

    public void showMessage()
    {
        if (showingMessage)
        {
            return;
        }
        if (npcDialogue.dialogue.isDialogueActive())
        {
            return;
        }
        // Refuses to open while time is nearly stopped, e.g. with timeScale at 0.
        if (Time.timeScale < 0.1f)
        {
            return;
        }
        if (merchantType == merchantTypes.quest)
        {
            findMissionItem();
            if (curQuestItem != null)
            {
                merchantUI.ui.showQuestUI(curQuestItem, this);
            }
            else
            {
                // The no-item message is picked once and reused on later opens; -1 means it has
                // not been picked yet.
                if (noItemNum == -1)
                {
                    noItemNum = Random.Range(0, noItemInfo.Length);
                }
                if (noItemNum > -1)
                {
                    merchantUI.ui.showNothingUI(noItemInfo[noItemNum], this);
                }
            }
        }
        if (merchantType == merchantTypes.mount)
        {
            merchantUI.ui.showMountUI(mountInfo, this);
        }
        showingMessage = true;
    }

    /// <summary>
    /// Called by merchantUI when the panel closes; acceptedTrade is true only after a paid
    /// purchase.
    /// </summary>
    public void closedPanel(bool acceptedTrade)
    {
        showingMessage = false;
        if (acceptedTrade)
        {
            // With lockOnAccept the merchant stops responding and hides its icon; otherwise it can
            // be opened again.
            if (lockOnAccept)
            {
                canUse = false;
                setIconState(false);
            }
            if (activateOnAccept)
            {
                activateOnAccept.SetActive(true);
            }
            // tempSpawn is kept, so without lockOnAccept each accepted trade spawns another mount.
            if (tempSpawn)
            {
                Instantiate(tempSpawn, mountPosition.position, Quaternion.Euler(transform.parent.eulerAngles - new Vector3(0, 90, 0)));
            }
        }
    }

    public void turnOffNPC()
    {
        canUse = false;
        setIconState(false);
    }

    [System.Serializable]
    public class noItem
    {
        public string name = "Nothing for Sale";
        public string description = "I don't have anything for you today. Come back when you're looking for something specific.";
        public string titleType = string.Empty;
    }

    public noItem[] noItemInfo = new noItem[1];
    int noItemNum = -1;
}
