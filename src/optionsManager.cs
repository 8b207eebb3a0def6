using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class optionsManager : MonoBehaviourSingleton<optionsManager>
{
    /// <summary>
    /// Shorthand for the singleton instance, so callers can write optionsManager.options.
    /// </summary>
    public static optionsManager options
    {
        get
        {
            return optionsManager.Instance;
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    #region Fields
    public sliderManager musicSlider;//slider for music volume
    public string musicPref;
    public sliderManager sfxSlider;//slider for sfx volume
    public string sfxPref;
    public checkboxManager shadowsCheckbox;//checkbox for shadows
    public string shadowsPref;
    public checkboxManager bloomCheckbox;//checkbox for the bloom effect
    public string bloomPref;
    public checkboxManager cinematicCheckbox;//checkbox for the cinematic effect
    public string cinematicPref;
    public checkboxManager aaCheckbox;
    public string aaPref;
    public checkboxManager autoTargetCheckbox;
    public string autoTargetPref;
    public checkboxManager invertCheckbox;
    public string invertPref;
    public checkboxManager fullscreenCheckbox;
    public string fullscreenPref;
    public sliderManager viewSlider;
    public string viewPref;
    public sliderManager aimSlider;
    public string aimPref;
    public sliderManager aimYSlider;
    public string aimYPref;
    public sliderManager moveSlider;
    public string movePref;
    public sliderManager opacitySlider;
    public string opacityPref;
    public AudioClip updateSound;//the sound that gets played when an option is updated
    public string vibrationPref;
    public checkboxManager vibrationCheckbox;//checkbox to toggle vibration;
    public string invertShipPref;
    public checkboxManager invertShipCheckbox;
    public string headBobPref;
    public checkboxManager headBobCheckbox;
    public string mouseSmoothPref;
    public checkboxManager mouseSmoothCheckbox;
    public GameObject bg;//the background that will appear when the pause menu is being used
    public tab[] tabs;//the different tabs that the options menu is split up into
    public GameObject optionsMenu;//the gameObject containing all of the options menu
    public Color activeTabColor;
    public Color inactiveTabColor;
    public Color idleColor = new Color(1f, 1f, 1f);
    public Color selectedColor = new Color(0f, 0f, 1f);
    /// <summary>
    /// Set after one menu step and cleared only when the vertical stick returns near centre, so
    /// each push moves the selection by one entry instead of one per frame.
    /// </summary>
    bool moved = false;
    sliderManager targetSlider;
    checkboxManager targetCheckbox;
    Button targetButton;
    float tabLerpSpeed = 16f;
    /// <summary>
    /// 1 for mouse and keyboard, 3 for a controller. aimXValue and aimYValue hold the scaled value;
    /// the sliders and the saved prefs hold the unscaled one.
    /// </summary>
    float sMultiplier = 1f;

    //PREFERENCES
    public static float musicValue;//the float referencing how loud the music is set
    public static float sfxValue;//the float referencing how loud the sfx is set
    public static int shadowValue;//referencing whether or not shadows are enabled
    public static int bloomValue;//referencing whether or no tthe bloom effect is enabled
    public static int cinematicValue;//whether or not the cinematic effect is enabled
    public static int aaValue;//whether or not anti-aliasing is enabled
    public static int targetValue;//whether or not the player auto-targets
    public static int invertValue;//current condition of the "invert look" checkbox
    public static int fullscreenValue;//current condition of the "fullscreen" checkbox
    public static float viewValue;//current value of the VIEW slider
    public static float aimXValue;//current value of the AIM (x-axis) slider
    public static float aimYValue;//current value of the AIM (y-axis) slider
    public static float moveValue;//current value of the move slider
    public static float opacValue;//the opacity of the UI;
    public static int vibrationValue;//condition of whether or not vibration is enabled;
    public static int invertShipValue;//condition of whether or not ship roll is inverted;
    public static int headBobValue;//condition of whether or not head bob is enabled;
    public static int mouseSmoothValue;//condition of whether or not mouse smoothing is enabled;

    /// <summary>
    /// curOption is an index into the current tab's optionControls array, while curIndex is the
    /// on-screen rank (Priority) of the selection.
    /// </summary>
    int curPage = 0;
    int curOption = 0;
    int curIndex = 0;
    /// <summary>
    /// Count of active entries on the current page, set by SetupPagePriorityAndActiveState.
    /// </summary>
    int maxIndex = 0;

    private Rewired.Player player;//the player that will control this menu

    internal bool usingOptions = false;
    public bool updatingSlider = false;
    #endregion


    /// <summary>
    /// A zero "firstTimeSettings" flag means no settings have been saved yet, so defaults are used;
    /// otherwise the saved prefs are loaded.
    /// </summary>
    void OnEnable()//when the script loads, check if the game has been opened before.  If not, set all the initial options.  if so, set all of the options to the previous settings
    {
        if (saveManager.GetInt("firstTimeSettings") == 0)//if this is the first time this has been run, set everything to default
        {
            targetValue = 0;
            musicValue = 1;
            sfxValue = 1;
            cinematicValue = 1;
            shadowValue = 1;
            invertValue = 0;
            invertShipValue = 0;
            fullscreenValue = 0;
            headBobValue = 1;
            mouseSmoothValue = 1;
            vibrationValue = 0;
            bloomValue = 0;
            opacValue = 1;
            shadowValue = 0;
            aaValue = 0;
            viewValue = 0.5f;
            // sMultiplier is still 1 here, because Update only raises it after a controller is
            // seen.
            aimXValue = 0.5f * sMultiplier;
            aimYValue = 0.5f * sMultiplier;
            moveValue = 0.5f;

            // Only the flag is written here. The defaults reach the save through turnOffOptions
            // below, which calls saveValues.
            saveManager.SetInt("firstTimeSettings", 1);
            updateOptionGraphics();

            // Anti-aliasing off caps the frame rate at 60, on caps it at 30. The same rule is
            // repeated in getUpdatedSettings and endUpdatingValue.
            if (aaValue == 0)
                Application.targetFrameRate = 60;
            else
                Application.targetFrameRate = 30;
        }
        else
        {
            getUpdatedSettings();//load in the saved preferences
        }

        //turn off the options menu;
        turnOffOptions();

        bg.SetActive(false);

        // Rewired may not be initialised yet; Update keeps retrying until a player is assigned.
        if (Rewired.ReInput.isReady)
            player = Rewired.ReInput.players.GetPlayer(0);//set the player
    }


    /// <summary>
    /// Also re-run from Update when a controller is first detected, so the aim values pick up the
    /// new multiplier.
    /// </summary>
    void getUpdatedSettings()//grab the data from the preferences and apply them to the options
    {
        musicValue = saveManager.GetFloat(musicPref);
        sfxValue = saveManager.GetFloat(sfxPref);

        shadowValue = saveManager.GetInt(shadowsPref);
        bloomValue = saveManager.GetInt(bloomPref);
        aaValue = saveManager.GetInt(aaPref);
        targetValue = saveManager.GetInt(autoTargetPref);
        invertValue = saveManager.GetInt(invertPref);

        cinematicValue = saveManager.GetInt(cinematicPref);
        fullscreenValue = saveManager.GetInt(fullscreenPref);
        viewValue = saveManager.GetFloat(viewPref);
        // Saved aim is unscaled. With a controller, a saved 0.5 becomes 1.5, and a saved 0 is
        // raised to the 0.1 floor.
        aimXValue = Mathf.Max(0.1f, saveManager.GetFloat(aimPref) * sMultiplier);
        aimYValue = Mathf.Max(0.1f, saveManager.GetFloat(aimYPref) * sMultiplier);
        moveValue = saveManager.GetFloat(movePref);
        opacValue = saveManager.GetFloat(opacityPref);

        vibrationValue = saveManager.GetInt(vibrationPref);
        invertShipValue = saveManager.GetInt(invertShipPref);

        headBobValue = saveManager.GetInt(headBobPref);
        mouseSmoothValue = saveManager.GetInt(mouseSmoothPref);

        if (aaValue == 0)
            Application.targetFrameRate = 60;
        else
            Application.targetFrameRate = 30;

        updateOptionGraphics();
    }
    /// <summary>
    /// Writes the static values into the UI controls; it does not save them.
    /// </summary>
    void updateOptionGraphics()//update the options menu UI to display the recorded options
    {
        musicSlider.setSliderValue(musicValue);
        sfxSlider.setSliderValue(sfxValue);
        shadowsCheckbox.setValue(shadowValue);
        bloomCheckbox.setValue(bloomValue);
        cinematicCheckbox.setValue(cinematicValue);
        aaCheckbox.setValue(aaValue);
        fullscreenCheckbox.setValue(fullscreenValue);
        autoTargetCheckbox.setValue(targetValue);
        invertCheckbox.setValue(invertValue);
        viewSlider.setSliderValue(viewValue);
        // Divides the multiplier back out, so the slider shows the same position for mouse and
        // controller. For example, 1.5 / 3 shows 0.5.
        aimSlider.setSliderValue(aimXValue / sMultiplier);
        aimYSlider.setSliderValue(aimYValue / sMultiplier);
        moveSlider.setSliderValue(moveValue);
        opacitySlider.setSliderValue(opacValue);
        vibrationCheckbox.setValue(vibrationValue);
        invertShipCheckbox.setValue(invertShipValue);
        headBobCheckbox.setValue(headBobValue);
        mouseSmoothCheckbox.setValue(mouseSmoothValue);
    }

    /// <summary>
    /// All menu input and tab animation pause while the controller map is open.
    /// </summary>
    void Update()
    {
        if (!controllerMapUI.mapOpen)
        {
            //UI animations
            for (int i = 0; i < tabs.Length; i++)
            {
                if (tabs[i].active)
                {
                    // unscaledDeltaTime keeps the tabs animating while Time.timeScale is reduced,
                    // as it can be in a pause. A factor of 16 × deltaTime eases toward the target
                    // each frame rather than reaching it at a fixed time.
                    tabs[i].rect.localScale = Vector3.Lerp(tabs[i].rect.localScale, Vector3.one, tabLerpSpeed * Time.unscaledDeltaTime);
                    tabs[i].image.color = Color.Lerp(tabs[i].image.color, activeTabColor, tabLerpSpeed * Time.unscaledDeltaTime);
                }
                else
                {
                    tabs[i].rect.localScale = Vector3.Lerp(tabs[i].rect.localScale, Vector3.one * 0.8f, tabLerpSpeed * Time.unscaledDeltaTime);
                    tabs[i].image.color = Color.Lerp(tabs[i].image.color, inactiveTabColor, tabLerpSpeed * Time.unscaledDeltaTime);
                }
            }

            // Menu input is read only while the options menu is open and a Rewired player exists.
            if (player != null)
            {
                if (usingOptions)
                {
                    //code for changing selected pages;
                    if (player.GetButtonDown("TabRight") && curPage < tabs.Length - 1)
                    {
                        int a = curPage + 1;
                        selectPage(a);
                    }
                    if (player.GetButtonDown("TabLeft") && curPage > 0)
                    {
                        int a = curPage - 1;
                        selectPage(a);
                    }

                    //code for pausing
                    if (player.GetButtonDown("Pause") || player.GetButtonDown("Cancel") || player.GetButtonDown("UICancel"))
                        turnOffOptions();

                    //code for changing selected option on each page;
                    if (!moved)
                    {
                        // A push must pass 0.25 to step, but a release must fall inside ±0.1. The
                        // gap stops the selection from jittering near the threshold.
                        if (player.GetAxis("UIVertical") > 0.25f)
                            doSelectUp();
                        if (player.GetAxis("UIVertical") < -0.25f)
                            doSelectDown();
                    }
                    else
                    {
                        if (player.GetAxis("UIVertical") < 0.1f && player.GetAxis("UIVertical") > -0.1f)//if the player let go of the UIVertical thumbstick, make it so that they can select again
                            moved = false;
                    }

                    //code for pressing buttons and checkboxes
                    if (player.GetButtonDown("UISubmit"))//if the player hit "submit"
                    {
                        // Both are checked, so an entry holding a checkbox and a button fires both
                        // on one submit.
                        if (targetCheckbox)
                        {
                            targetCheckbox.changeState();
                        }
                        if (targetButton)
                        {
                            Debug.LogError("On submit called for button [" + targetButton + "]",targetButton);
                            targetButton.OnSubmit(null);
                        }
                    }

                    //code for slider
                    if (player.GetAxis("UIHorizontal") > 0.25f && targetSlider)
                    {
                        // The slider steps on every frame the stick is held. Saving waits for the
                        // release below.
                        updatingSlider = true;
                        targetSlider.increaseValue();
                    }
                    if (player.GetAxis("UIHorizontal") < -0.25f && targetSlider)
                    {
                        updatingSlider = true;
                        targetSlider.decreaseValue();
                    }
                    // Releasing the stick saves and plays the confirm sound once per drag, not
                    // once per step.
                    if (updatingSlider && (player.GetAxis("UIHorizontal") < 0.1f && player.GetAxis("UIHorizontal") > -0.1f))//if the player let go of the UIHorizontal thumbstick, stop updating the value and save
                    {
                        updatingSlider = false;
                        endUpdatingValue();
                    }
                }

            }
            else
            {//attempt to set the player for this script
                if (Rewired.ReInput.isReady)
                    player = Rewired.ReInput.players.GetPlayer(0);
            }

            if (controllerTypeManager.controllerType == controllerTypeManager.controllerTypes.controller)
            {
                // This runs only on the first frame a controller is seen, so the settings are not
                // reloaded every frame. Switching back sets the multiplier to 1 and reloads once.
                if (sMultiplier == 1)
                {
                    sMultiplier = 3;
                    getUpdatedSettings();
                }
            }
            else
            {
                if (sMultiplier != 1)
                {
                    sMultiplier = 1;
                    getUpdatedSettings();
                }
            }
        }
    }


    /// <summary>
    /// Switching pages resets the selection to the first array entry and recomputes the on-screen
    /// order for the new page.
    /// </summary>
    public void selectPage(int num)//selects an options menu page on the UI
    {
        curOption = 0;
        curIndex = 0;
        curPage = num;
        for (int i = 0; i < tabs.Length; i++)
        {
            if (i == num)
            {
                tabs[i].active = true;
                tabs[i].page.SetActive(true);
                sfxManager.sfx.PlayOneShotName("uiTab");
            }
            else
            {
                tabs[i].active = false;
                tabs[i].page.SetActive(false);
            }
        }
        // If a player object exists, an option is highlighted only when it uses a controller; with
        // no player object, one is always highlighted.
        if (playerControls.player)
        {
            if (playerControls.player.GetComponent<playerControls>().usingController)
                selectOption(curOption);
        }
        else
            selectOption(curOption);

        // Runs after selectOption, so selectOption sees the IsActive and Priority values left from
        // the last visit to this page.
        SetupPagePriorityAndActiveState();
    }

    public void turnOnOptions()//open the options menu by enabling its gameObject
    {
        usingOptions = true;
        optionsMenu.SetActive(true);
        bg.SetActive(true);
        // The pause graphics are hidden while options are open; turnOffOptions shows them again.
        if (pauseManager.manager.paused)
            pauseManager.manager.setPauseGraphicState(false);
        selectPage(0);
    }

    public void turnOffOptions()//turn off the options menu by disabling its gameObject
    {
        usingOptions = false;
        optionsMenu.SetActive(false);
        bg.SetActive(false);
        if (pauseManager.manager)
            pauseManager.manager.setPauseGraphicState(true);
        // Closing the menu always saves, including the call made from OnEnable.
        saveValues();
    }

    /// <summary>
    /// Copies the UI controls into the static values as 0/1 flags and raw slider values. Nothing is
    /// saved here.
    /// </summary>
    public void updatingValues()
    {
        //update all values
        musicValue = musicSlider.value;
        sfxValue = sfxSlider.value;

        bool shadowsValue = shadowsCheckbox.isChecked;
        if (shadowsValue == true)
            shadowValue = 1;
        else
            shadowValue = 0;

        bool bloomsValue = bloomCheckbox.isChecked;
        if (bloomsValue == true)
            bloomValue = 1;
        else
            bloomValue = 0;

        bool cinematicsValue = cinematicCheckbox.isChecked;
        if (cinematicsValue == true)
            cinematicValue = 1;
        else
            cinematicValue = 0;

        bool aasValue = aaCheckbox.isChecked;
        if (aasValue == true)
            aaValue = 1;
        else
            aaValue = 0;

        bool targetsValue = autoTargetCheckbox.isChecked;
        if (targetsValue == true)
            targetValue = 1;
        else
            targetValue = 0;

        bool invertsValue = invertCheckbox.isChecked;
        if (invertsValue == true)
            invertValue = 1;
        else
            invertValue = 0;

        bool vibrationsValue = vibrationCheckbox.isChecked;
        if (vibrationsValue == true)
            vibrationValue = 1;
        else
            vibrationValue = 0;

        bool invShipValue = invertShipCheckbox.isChecked;
        if (invShipValue == true)
            invertShipValue = 1;
        else
            invertShipValue = 0;

        bool fullscreensValue = fullscreenCheckbox.isChecked;
        if (fullscreensValue == true)
            fullscreenValue = 1;
        else
            fullscreenValue = 0;

        viewValue = viewSlider.value;
        // Same scaling and 0.1 floor as getUpdatedSettings, so the two stay in step.
        aimXValue = Mathf.Max(0.1f, aimSlider.value * sMultiplier);
        aimYValue = Mathf.Max(0.1f, aimYSlider.value * sMultiplier);
        moveValue = moveSlider.value;
        opacValue = opacitySlider.value;

        bool headBobsValue = headBobCheckbox.isChecked;
        if (headBobsValue == true)
            headBobValue = 1;
        else
            headBobValue = 0;

        bool mouseSmoothsValue = mouseSmoothCheckbox.isChecked;
        if (mouseSmoothsValue == true)
            mouseSmoothValue = 1;
        else
            mouseSmoothValue = 0;
    }

    public void endUpdatingValue()//when the player stops updating the options, it plays a sound and saves values
    {
        sfxManager.sfx.PlayOneShotName("uiSelect");

        // Applies the frame-rate cap for the current anti-aliasing setting before saving.
        if (aaValue == 0)
            Application.targetFrameRate = 60;
        else
            Application.targetFrameRate = 30;

        saveValues();
    }

    void saveValues()//save all of the values of the different options;
    {
        saveManager.SetFloat(musicPref, musicValue);
        saveManager.SetFloat(sfxPref, sfxValue);
        saveManager.SetInt(shadowsPref, shadowValue);
        saveManager.SetInt(bloomPref, bloomValue);
        saveManager.SetInt(aaPref, aaValue);
        saveManager.SetInt(autoTargetPref, targetValue);
        saveManager.SetInt(invertPref, invertValue);
        saveManager.SetInt(cinematicPref, cinematicValue);
        saveManager.SetInt(fullscreenPref, fullscreenValue);
        saveManager.SetFloat(viewPref, viewValue);
        // Divides by the current multiplier so the stored aim is unscaled. For example, 1.5 with a
        // controller is stored as 0.5.
        saveManager.SetFloat(aimPref, aimXValue / sMultiplier);
        saveManager.SetFloat(aimYPref, aimYValue / sMultiplier);
        saveManager.SetFloat(movePref, moveValue);
        saveManager.SetFloat(opacityPref, opacValue);
        saveManager.SetInt(vibrationPref, vibrationValue);
        saveManager.SetInt(invertShipPref, invertShipValue);
        saveManager.SetInt(headBobPref, headBobValue);
        saveManager.SetInt(mouseSmoothPref, mouseSmoothValue);
    }

    public void doUnlockCheat()
    {
        if (playerControls.player)
            playerControls.player.GetComponent<playerControls>().addDebugResources();
    }

    /// <summary>
    /// num must be a valid index into the current tab's optionControls.
    /// </summary>
    void selectOption(int num)
    {
        // Cleared first so that a control type missing from the new entry does not keep the
        // previous entry's target.
        targetSlider = null;
        targetCheckbox = null;
        targetButton = null;

        curOption = num;

        // On a page with no entries, all targets stay null and horizontal and submit input do
        // nothing.
        if (tabs[curPage].optionControls.Length > 0)
        {
            targetSlider = tabs[curPage].optionControls[curOption].slider;
            targetCheckbox = tabs[curPage].optionControls[curOption].checkbox;
            targetButton = tabs[curPage].optionControls[curOption].button;
        }
        else
            return;

        // An inactive control is only logged; it is still selected and highlighted below.
        if ((targetSlider != null && targetSlider.isActiveAndEnabled == false)||((targetCheckbox != null && targetCheckbox.isActiveAndEnabled == false))||(targetButton != null && targetButton.isActiveAndEnabled == false))//if this item is unavailable, report it
            Debug.LogError("Should Skip This");

        for (int i = 0; i < tabs[curPage].optionControls.Length; i++)
        {
            if(i == curOption)
            {
                if(targetButton)
                    targetButton.Select();

                for (int o = 0; o < tabs[curPage].optionControls[i].texts.Length;o++)
                    tabs[curPage].optionControls[i].texts[o].color = selectedColor;
                for (int p = 0; p < tabs[curPage].optionControls[i].images.Length; p++)
                    tabs[curPage].optionControls[i].images[p].color = selectedColor;
            }
            else
            {
                for (int o = 0; o < tabs[curPage].optionControls[i].texts.Length; o++)
                    tabs[curPage].optionControls[i].texts[o].color = idleColor;
                for (int p = 0; p < tabs[curPage].optionControls[i].images.Length; p++)
                    tabs[curPage].optionControls[i].images[p].color = idleColor;
            }
        }
    }

    void doSelectUp()
    {
        moved = true;//the player has moved the selection
        // curIndex is bounded by 0 and maxIndex - 1, the ranks of active entries, not by the array
        // length.
        if (curIndex > 0)
            selectOption(CheckForNextSelection(curIndex - 1, true));
    }
    void doSelectDown()
    {
        moved = true;//the player has moved the selection
        if (curIndex < maxIndex - 1)
            selectOption(CheckForNextSelection(curIndex + 1, false));
    }

    /// <summary>
    /// Finds the active entry whose Priority equals a_Value, returns its array index and moves
    /// curIndex by one. If none matches, the rank itself is returned as an array index and curIndex
    /// is left unchanged.
    /// </summary>
    int CheckForNextSelection(int a_Value, bool a_Up)
    {
        for (int i = 0; i < tabs[curPage].optionControls.Length; i++)
        {
            if (tabs[curPage].optionControls[i].IsActive && tabs[curPage].optionControls[i].Priority == a_Value)
            {
                curIndex += (a_Up) ? -1 : 1;
                return i;
            }
        }
        return a_Value;
    }

    /// <summary>
    /// Ranks the active entries on the current page from top to bottom and marks the rest inactive.
    /// </summary>
    void SetupPagePriorityAndActiveState()
    {
        List<KeyValuePair<optionControl, Transform>> list = new List<KeyValuePair<optionControl, Transform>>();
        for (int i = 0; i < tabs[curPage].optionControls.Length; i++)
        {
            //Determine whether this is valid
            if (
                    (
                        (
                            (tabs[curPage].optionControls[i].slider != null) && 
                            (tabs[curPage].optionControls[i].slider.isActiveAndEnabled == false)
                        )
                        ||
                        (
                            (tabs[curPage].optionControls[i].checkbox != null) && 
                            (tabs[curPage].optionControls[i].checkbox.isActiveAndEnabled == false) 
                        )
                        ||
                        (
                            (tabs[curPage].optionControls[i].button != null) && 
                            (tabs[curPage].optionControls[i].button.isActiveAndEnabled == false)
                        )
                    )
                )
            {
                // An entry counts as inactive when any control it references is not active and
                // enabled.
                tabs[curPage].optionControls[i].IsActive = false;
                continue;
            }

            tabs[curPage].optionControls[i].IsActive = true;
            Transform t = null;
            // The ranking position comes from the button first, then the checkbox, then the
            // slider.
            if (tabs[curPage].optionControls[i].button != null)
            {
                t = tabs[curPage].optionControls[i].button.transform;
            }
            else if (tabs[curPage].optionControls[i].checkbox != null)
            {
                t = tabs[curPage].optionControls[i].checkbox.transform;
            }
            else if (tabs[curPage].optionControls[i].slider != null)
            {
                t = tabs[curPage].optionControls[i].slider.transform;
            }
            // Every active entry must reference at least one control; otherwise t is null and the
            // sort below dereferences it.
            list.Add(new KeyValuePair<optionControl, Transform>(tabs[curPage].optionControls[i], t));
        }

        //Sort by position.y
        list.Sort((KeyValuePair<optionControl, Transform> a, KeyValuePair<optionControl, Transform> b) => { return b.Value.localPosition.y.CompareTo(a.Value.localPosition.y); });

        // After the descending sort on localPosition.y, the topmost control gets Priority 0. For
        // example, y values of 100, 40 and -20 give 0, 1 and 2. localPosition is relative to each
        // control's own parent, so the order is only meaningful for controls under the same
        // parent.
        for (int i = 0; i < list.Count; i++)
        {
            list[i].Key.Priority = i;
        }

        maxIndex = list.Count;
    }

    void pressOption()//special method that can be called to press whatever checkbox is selected
    {
        if (tabs[curPage].optionControls[curOption].checkbox != null)//if this is a checkbox
        {

        }
    }

    #region Custom Types

    [Serializable]
    public class tab
    {
        public RectTransform rect;
        public Image image;
        public GameObject page;
        /// <summary>
        /// Array order sets curOption; screen order sets Priority.
        /// </summary>
        public optionControl[] optionControls;
        [HideInInspector]
        internal bool active = false;
    }

    [Serializable]
    public class optionControl
    {
        public Text[] texts;
        public Image[] images;
        public sliderManager slider;
        public checkboxManager checkbox;
        public Button button;
        [HideInInspector]
        internal int Priority = 0;
        [HideInInspector]
        internal bool IsActive = true;
        public bool IsValidOption() { return ((slider != null && slider.gameObject.activeInHierarchy) || (checkbox != null && checkbox.gameObject.activeInHierarchy) || (button != null && button.gameObject.activeInHierarchy)); }
    }

    #endregion

}
