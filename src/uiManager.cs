using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Rewired;

// Manages the UI elements of the UI canvas.  This includes the player health, opening/closing the inventory screen,
// and turning on / off various parts of the UI.
public class uiManager : MonoBehaviour {
	public static uiManager manager;

	public Image healthBar;
	public GameObject player;
	public GameObject inventory;
	public AudioClip inventorySound;
	public GameObject bottomBar;
	public GameObject bottomBarVehicle;

	// Internal Vars
	private Vector2 targetHealthPos;
	private float healthTime;
	private Color origHealthColor;
	private float curHealth;
	internal bool usingInventory;
	private bool usingMouse = false;

	// Rewired
	private Player playerInput;

	public void setStatic()
	{
		manager = this;
	}

	void Start()
	{
		manager = this;
		origHealthColor = healthBar.color;
		turnOffInventory(false);

		if (ReInput.isReady) playerInput = ReInput.players.GetPlayer(0);
        else Debug.Log("INPUT WAS NOT READY FOR UIMANAGER");
	}

	void Update()
	{
		// Scaled by 2, so the lerp reaches its target half a second after updateHealth resets the
		// timer, even while paused.
		healthTime += Time.unscaledDeltaTime * 2f;
		// The bar assumes health in the range 0 to 10; an amount of 5 gives half width.
		healthBar.rectTransform.localScale = Vector3.Lerp(healthBar.rectTransform.localScale, new Vector3(curHealth / 10f, 1f, 1f), healthTime);
		// The bar flashes white on each health change and returns to its own colour over the same
		// half second.
		healthBar.color = Color.Lerp(Color.white, origHealthColor, healthTime);

		// Rewired input for toggling the inventory and switching its tabs.
		if (playerInput != null)
		{
			// GetButton, not GetButtonDown, so holding Cancel keeps the inventory closed every
			// frame.
			if (playerInput.GetButton("Cancel") || playerInput.GetButton("UICancel"))
			{
				if (usingInventory == true)
				{
					turnOffInventory(true);
				}
			}
			if (playerInput.GetButtonDown("Inventory")) {
				checkInventoryState();
			}
			if (playerInput.GetButtonUp("TabLeft")) {
				if (inventoryManager.manager) inventoryManager.manager.tabbedLeft();
			}
			if (playerInput.GetButtonUp("TabRight")) {
				if (inventoryManager.manager) inventoryManager.manager.tabbedRight();
			}
		}
		else
        {
			// If player still isn't created, let's try again here.   UIManager is on the player GO instance, whereas player object is from initial scene load (and typically the same actually!)
			if (ReInput.isReady) playerInput = ReInput.players.GetPlayer(0);
		}

		// After we release the ButtonUp above, now we should have at least 1 aggregate value to read in field.
		// Now we tell the mouse manager to take over mouse control if necessary and we are in the proper state
		// from the inventory
		if (usingInventory == true && usingMouse == false)
		{
			// Once the mouse moves, control goes to mouseManager until the inventory closes, which
			// clears usingMouse.
			float x = Input.GetAxis ("Mouse X");
			float y = Input.GetAxis ("Mouse Y");

			// If either mouse axis has a value, we are using mouse now.
			if (x != 0 || y != 0)
			{
				usingMouse = true;
				mouseManager.manager.setOverrideState (true);
			}
		}
	}

	void checkInventoryState()
	{
		if (usingInventory == false &&  pauseManager.IsPaused == false)
		{
            if (SceneManager.GetActiveScene().name == "starmap")
            {
                // On the starmap the inventory opens on the messages tab, elsewhere on the player
                // tab.
                turnOnInventory(1);
            }
            else
            {
                turnOnInventory(0);
            }
		}
		else
		{
			if (usingInventory == true)
			{
				turnOffInventory(true);
			}
		}
	}

	// Sets the health value to update the health bar with.
	public void updateHealth(float amount)
	{
		curHealth = amount;
		healthTime = 0f;
	}

	// Turns on the inventory canvas to show the player's inventory.
	public void turnOnInventory(int type)
	{
		// The inventory will not open over active NPC dialogue, and callers get no sign it was
		// refused.
		if (npcDialogue.dialogue)
		{
			bool isActive = npcDialogue.dialogueActive;
			if (isActive)
				return;
		}
		// Pauses everything under the player through setPause, which turnOffInventory reverses.
		player.BroadcastMessage("setPause", true, SendMessageOptions.DontRequireReceiver);
		inventory.SetActive(true);
		inventory.transform.parent.GetComponent<Canvas>().enabled = true;
		if (starmapManager.manager) starmapManager.manager.setDashboardUIState(false);

		// Which tab should open as well?
		if (type == 1)
			inventory.GetComponent<inventoryManager>().openMessagesTab();
		if (type == 0)
			inventory.GetComponent<inventoryManager>().openPlayerTab();

        sfxManager.sfx.PlayOneShot(inventorySound);
        // The main interface canvas is hidden while the inventory is up and shown again on close.
        GetComponent<Canvas>().enabled = false;

		if (usingInventory == false)
		{
			usingInventory = true;
		}
	}

	// Turns off the inventory canvas.
	public void turnOffInventory(bool useSound)
	{
		// Tell the mouse manager back to control the mouse.
		if (mouseManager.manager != null)
		{
			mouseManager.manager.setOverrideState (false);
		}
		if (useSound && sfxManager.sfx != null) sfxManager.sfx.PlayOneShotName("uiSelect");
		if (player != null) player.BroadcastMessage("setPause", false, SendMessageOptions.DontRequireReceiver);
		if (inventory != null) inventory.SetActive(false);
		Canvas myCanvas = GetComponent<Canvas>();
		if (myCanvas != null) myCanvas.enabled = true;
		if (starmapCanvas.canvas != null) starmapCanvas.canvas.setCanvasState(true);
		if (starmapManager.manager) starmapManager.manager.setDashboardUIState(true);

		// Hide the chunk bar.
		if (chunksSidebar.bar != null) chunksSidebar.bar.hideChunksBar();

		if (usingInventory == true)
		{
			usingInventory = false;
		}
		
		usingMouse = false;
	}

	// Sets the state of the UI canvas.
	public void setUICanvasState(bool state)
	{
		GetComponent<Canvas>().enabled = state;
	}

	// Sets the state of the bottom bar.
	public void setBottomBarState(bool state)
	{
		Debug.Log("BOTTOM BAR SET TO STATE: " + state);
		bottomBar.SetActive(state);
	}

	public void setBottomBarVehicleState(bool state)
	{
		bottomBarVehicle.SetActive(state);
	}

	// Sets the state of the player UI canvas.
	public void setPlayerCanvasState(bool state)
	{
		Canvas tempCan = GetComponent<Canvas>();
		if (tempCan)
			tempCan.enabled = state;
	}
}
