/*
 * Drives the game's pause menu by stopping and restarting time through Time.timeScale, which is
 * also what IsPaused reads. Every way in, whether the Pause button in Update, the menu buttons, or
 * losing focus or being suspended, goes through setPauseState. That method refuses to act in a
 * fixed set of scenes, and refuses to open while a text panel is in use. Otherwise it plays
 * sounds, closes the inventory, toggles the menu and backdrop, and hides or restores the matching
 * bottom bar. The pause button's visibility is set separately from the inactiveScenes list at
 * start and after each level load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Rewired;

public class pauseManager : MonoBehaviourSingleton<pauseManager>
{
    public static pauseManager manager
    {
        get
        {
            return MonoBehaviourSingleton<pauseManager>.Instance;
        }
    }
    /// <summary>
    /// Reads the time scale, not the paused field, so anything else that sets timeScale to zero
    /// also counts as paused.
    /// </summary>
    public static bool IsPaused
    {
        get
        {
            return Time.timeScale == 0;
        }
    }

    public GameObject pauseMenu;
    public GameObject pauseButton;
    public GameObject gameCenterButton;
    public Button menuButton;
    public Button gcUIButton;
    public string[] inactiveScenes;
    public GameObject bg;
    internal bool paused;
    private Rewired.Player player;
    /// <summary>
    /// Set on the first mouse movement while paused and cleared on unpause, so the mouse override
    /// is switched on at most once per pause.
    /// </summary>
    bool usingMouse = false;
    // Start is called before the first frame update
    void Start()
    {
        setPauseState(false);
        checkForInactive();
        this.bg.SetActive(false);
        // If Rewired is not ready yet, player stays null and Update keeps retrying each frame.
        if (Rewired.ReInput.isReady)
        {
            this.player = (ReInput.players.GetPlayer(0));
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }
    private void OnDestroy()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (player != null)
        {
            if (player.GetButtonDown("Pause") && !faderManager.fader.IsDoingFade && !loadingScreen.screen.IsLoading)
            {
                //Pause menu
                setPauseState(!paused);
            }
            if (paused)
            {
                // Cancel closes through a coroutine, so the unpause happens at the end of the
                // frame rather than inside this Update.
                if (player.GetButtonDown("Cancel") || player.GetButtonDown("UICancel"))
                {
                    StartCoroutine(ClosePauseDelayed());
                }
            }
        }
        else
        {
            if (ReInput.isReady)
            {
                this.player = (ReInput.players.GetPlayer(0));
            }
        }
        if (paused && !usingMouse)
        {
            float mouseX = Input.GetAxis("Mouse X");
            float mouseY = Input.GetAxis("Mouse Y");
            if (mouseX != 0 || mouseY != 0)
            {
                usingMouse = true;
                mouseManager.manager.setOverrideState(true);
            }
        }
    }
    IEnumerator ClosePauseDelayed()
    {
        yield return new WaitForEndOfFrame();
        setPauseState(false);
    }
    public void setPauseState(bool state)
    {
        // While a text panel is in use the menu can still be closed but not opened.
        if (textPanelManager.panel && textPanelManager.panel.inUse && !paused) { return; }

        // In these scenes every call returns here, so the state cannot change in either direction.
        string[] invalidScenes = { "menu", "stationApproach", "planetApproach" };
        for (int i = 0; i < invalidScenes.Length; i++)
        {
            if (SceneManager.GetActiveScene().name == invalidScenes[i])
            {
                return;
            }
        }

        if (state)
        {
            sfxManager.sfx.PlayOneShotName("uiTab");
            if (uiManager.manager.usingInventory)
            {
                uiManager.manager.turnOffInventory(false);
            }
        }
        else
        {
            usingMouse = false;
            if (mouseManager.manager)
            {
                mouseManager.manager.setOverrideState(false);
            }
        }
        paused = state;
        // Zero freezes scaled time for the game and 1 restores normal speed.
        Time.timeScale = state ? 0 : 1;
        this.pauseMenu.SetActive(state);
        this.bg.SetActive(state);
        // The bottom bar is hidden while paused, using the vehicle variant when the player is in a
        // vehicle; with no player object it is left untouched.
        if (playerControls.player) { 
            if (!playerControls.player.GetComponent<playerControls>().inVehicle)
            {
                uiManager.manager.setBottomBarState(!state);
            }
            else
            {
                uiManager.manager.setBottomBarVehicleState(!state);
            }
        }
    }
    public void togglePause()
    {
        if (paused) { setPauseState(false); }
        else { setPauseState(true); }
    }
    public void doResume()
    {
        setPauseState(false);
        sfxManager.sfx.PlayOneShotName("uiSelect");
    }
    public void doOptions()
    {
        optionsManager.options.turnOnOptions();
    }
    public void doMenu()
    {
        // Unpausing first restores time scale 1 before the new destroyAndReload object's
        // selfDestruct runs.
        setPauseState(false);
        GameObject go = new GameObject();
        destroyAndReload d = go.AddComponent<destroyAndReload>();
        d.selfDestruct();
    }
    public void doQuit()
    {
        Application.Quit();
    }
    /// <summary>
    /// Called after level is completely loaded. 
    /// Using this so script will be setup after reset
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        checkForInactive();
    }
    public void setButtonState(bool state)
    {
        this.pauseButton.SetActive(state);
    }
    /// <summary>
    /// Hides the pause button when the active scene is listed in inactiveScenes and shows it
    /// otherwise; runs at Start and again after each level load.
    /// </summary>
    private void checkForInactive()
    {
        bool inactiveFound = false;
        for (int i = 0; i < inactiveScenes.Length; i++)
        {
            if (inactiveScenes[i] == SceneManager.GetActiveScene().name)
            {
                inactiveFound = true;
            }
        }
        if (inactiveFound)
        {
            this.pauseButton.SetActive(false);
        }
        else
        {
            this.pauseButton.SetActive(true);
        }
    }
    /// <summary>
    /// Showing only takes effect while paused, whereas hiding always hides the menu and backdrop.
    /// </summary>
    public void setPauseGraphicState(bool state)
    {
        if (paused)
        {
            pauseMenu.SetActive(state);
            this.bg.SetActive(state);
        }
        if (!state)
        {
            pauseMenu.SetActive(false);
            this.bg.SetActive(false);
        }
    }
    public void openGameCenter()
    {
    }
    public void doScreenshotMode()
    {
        setPauseState(false);
        sfxManager.sfx.PlayOneShotName("uiSelect");
        screenshotManager.manager.startScreenshotMode();
    }
    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus == false)
        {
            // Pauses unless a fade or load is running while the scene is androidPermissions;
            // setPauseState may still refuse because of the scene.
            if ((!faderManager.fader.IsDoingFade && !loadingScreen.screen.IsLoading) ||
                SceneManager.GetActiveScene().name != "androidPermissions")
            {
                setPauseState(true);
            }
        }
    }
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == true)
        {
            // Same condition as on focus loss, applied when the application is suspended.
            if ((!faderManager.fader.IsDoingFade && !loadingScreen.screen.IsLoading) ||
                SceneManager.GetActiveScene().name != "androidPermissions")
            {
                setPauseState(true);
            }
        }
    }
}
