using JALVIBEX.ConsoleManagers.Storage;
using JALVIBEX.ConsoleManagers.User;
using Rewired;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class mainMenuUserUI : MonoBehaviour
{
    //Parent objects to allow for easy setting of states
    public GameObject m_CutsceneManager;
    public GameObject m_PressAnyKeyParent;
    public GameObject m_UserDetailsParent;
    public GameObject m_PressToPlayParent;
    public GameObject m_SwitchUserParent;
    public CanvasGroup m_UserSignedOutParent;

    //UI elements
    public RawImage m_UserAvatar;
    public Text m_UserName;

    //State bools to define if a page is active
    bool m_PressAnyKey = false;
    bool m_PressKeyToPlay = false;
    bool m_CanSwitchUser = false;

    //Player object for user navigation
    Player m_Player;

    Coroutine m_SignedOutUserFadeCoroutine;

    public static bool m_MustShowUserSignedOut = false;

    private void Awake()
    {
        // Static flag survives scene reloads, so a sign-out can be shown after returning to this
        // menu; cleared so it shows only once.
        if (m_MustShowUserSignedOut)
        {
            m_MustShowUserSignedOut = false;
            ShowUserSignedOutUI();
        }
        else
        {
            m_UserSignedOutParent.gameObject.SetActive(false);
        }
    }

    public void HandleConsoleUserSignedOut()
    {
        SignOutCurrentUser();
        ShowUserSignedOutUI();
    }

    private void ShowUserSignedOutUI()
    {
        // Restarts the fade if a sign-out happens again mid-fade, so two coroutines never fight
        // over alpha.
        if (m_SignedOutUserFadeCoroutine != null)
        {
            StopCoroutine(m_SignedOutUserFadeCoroutine);
        }
        m_SignedOutUserFadeCoroutine = StartCoroutine(SignedOutUserFade());
    }

    private IEnumerator SignedOutUserFade()
    {
        m_UserSignedOutParent.alpha = 1.0f;
        m_UserSignedOutParent.gameObject.SetActive(true);

        yield return new WaitForSeconds(1f);

        float _TotalDuration = 2f;

        float _TimeElapsed = 0;
        float _PercentComplete = 0;

        // Uses unscaled time so the 2 second fade runs even if timeScale is 0.
        while (_TimeElapsed < _TotalDuration)
        {
            _TimeElapsed += Time.unscaledDeltaTime;
            _PercentComplete = _TimeElapsed / _TotalDuration;

            m_UserSignedOutParent.alpha = 1.0f - _PercentComplete;

            yield return null;
        }

        m_UserSignedOutParent.gameObject.SetActive(false);
    }

    // Use this for initialization
    private IEnumerator Start()
    {
        //Wait until next frame so that other scripts can start before we do our Start() method
        yield return null;

        ResetScreens();
        
        // Rewired players and controllers cannot be queried until ReInput reports ready.
        while(!ReInput.isReady)
        {
            yield return null;
        }

        m_Player = ReInput.players.GetPlayer(0);

        //Adds all currently connected controllers
        foreach (Controller _Controller in Rewired.ReInput.controllers.Controllers)
        {
            // The system player gets every controller so any device can trigger press-any-key and
            // user switching.
            Rewired.ReInput.players.GetSystemPlayer().controllers.AddController(_Controller, false);
        }

        //If there is already a user signed in (occurs when coming back to the main menu)
        //then just go ahead and sign in the player without doing anything (as it's already been done)
        if (JALVIBEX.ConsoleManagers.User.ConsoleUserManager.Instance.PrimaryUser != null)
        {
            Debug.LogError("User already signed in!");            
            UpdateUIForUserSignedIn(JALVIBEX.ConsoleManagers.User.ConsoleUserManager.Instance.PrimaryUser);
            persistentDataParent.Instance.sceneObjMgr.gameObject.SetActive(true);
            UpdateUIForUserDataReady();
        }
        //If this platform supports automatic recognition of users, carry on with the login process
        else if (ConsoleUserManager.Instance.CanAutoSignIn())
        {
            GetUserAccounts();
            persistentDataParent.Instance.sceneObjMgr.gameObject.SetActive(false);
        }
        //Else just show the press any key screen
        else 
        {
            ShowPressAnyKeyScreen();
            persistentDataParent.Instance.sceneObjMgr.gameObject.SetActive(false);
        }

        gamePresence.UpdatePresence(gamePresence.PresenceID.MAIN_MENU);
    }

    private void ResetScreens()
    {
        m_CutsceneManager.SetActive(false);
        m_PressAnyKeyParent.SetActive(false);
        m_UserDetailsParent.SetActive(false);
        m_PressToPlayParent.SetActive(false);
        m_SwitchUserParent.SetActive(false);

        m_PressAnyKey = false;
        m_PressKeyToPlay = false;
        m_CanSwitchUser = false;
    }

    private void Update()
    {
        // Return stops the same Action press from also counting as the press-any-key input below.
        if (m_CanSwitchUser && ReInput.players.GetSystemPlayer() != null && ReInput.players.GetSystemPlayer().GetButtonDown("Action"))
        {
            SignOutCurrentUser();
            return;
        }

        if (m_PressAnyKey)
        {
            if (Rewired.ReInput.controllers.GetAnyButtonDown())
            {
                m_PressAnyKeyParent.SetActive(false);
                m_PressAnyKey = false;

                // The loading screen stays up until sign-in fails (GotUserDetails) or saved data
                // is ready (UpdateUIForUserDataReady).
                loadingScreen.screen.turnOnLoading();
                GetUserAccounts();
            }
        }
    }

    public void StartGame()
    {
        m_CutsceneManager.SetActive(true);
        gameObject.SetActive(false);

        gamePresence.UpdatePresence(gamePresence.PresenceID.PLAYING_GAME);
    }

    private void ShowPressAnyKeyScreen()
    {
        m_PressAnyKeyParent.SetActive(true);
        m_PressAnyKey = true;
    }

    private void GetUserAccounts()
    {
        // Defaults to 0 when no joystick button was held this frame.
        int _JoystickID = 0;

        System.Collections.Generic.IList<Joystick> _Joysticks = ReInput.players.GetSystemPlayer().controllers.Joysticks;
        for (int i = 0; i < _Joysticks.Count; i++)
        {
            Joystick _Joystick = _Joysticks[i];
            // The joystick whose button was pressed this frame becomes player 0's controller and
            // identifies the user to sign in.
            if (_Joystick.GetAnyButtonDown())
            {
                _JoystickID = _Joystick.unityId;
                if (controllerConnectionHandler.ShouldRemoveJoysticksFromPlayer)
                {
                    m_Player.controllers.ClearControllersOfType(ControllerType.Joystick);
                }
                m_Player.controllers.AddController(_Joystick, false);
            }
        }

        ConsoleUserManager.Instance.SignInPrimaryUser(GotUserDetails, _JoystickID);
    }

    void GotUserDetails(bool a_Success, IConsoleUser a_User)
    {
        // On failure the flow goes back to press-any-key so the player can retry.
        if (!a_Success || a_User == null)
        {
            Debug.LogError("Could not get user!", gameObject);
            loadingScreen.screen.turnOffLoading();
            ResetScreens();
            ShowPressAnyKeyScreen();
            return;
        }

        UpdateUIForUserSignedIn(a_User);

        // Saved progress loads only after a successful sign-in; the login manager stays inactive
        // until it arrives.
        StorageManager.Instance.LoadStorageForUser(a_User, LoadedUserDataFromStorage);
    }

    private void UpdateUIForUserSignedIn(IConsoleUser a_User)
    {
        m_UserDetailsParent.SetActive(true);

        //Set all the text items to the correct values
        m_UserName.text = a_User.UserDisplayName;
        a_User.GetUserIconAsync(JALVIBEX.ConsoleManagers.User.ConsoleUserManager.UserIconSize.Medium, (bool success, Texture2D tex) =>
        {
            if (!success)
            {
                Debug.LogError("Could not get user icon! Displaying default icon.", gameObject);
            }
            else
            {
                m_UserAvatar.texture = tex;
            }
        });
    }

    void LoadedUserDataFromStorage(bool a_Success, byte[] a_DataLoaded)
    {
        // On failure the flow goes back to press-any-key so the player can retry.
        if (!a_Success)
        {
            Debug.LogError("Could not load user data!", gameObject);
            loadingScreen.screen.turnOffLoading();
            ResetScreens();
            ShowPressAnyKeyScreen();
            return;
        }

        var _Stopwatch = new System.Diagnostics.Stopwatch();
        _Stopwatch.Start();

        // Deserialized before sceneObjMgr is enabled so it starts with the user's saved values.
        LocalPlayerPrefs.DeserializePlayerPrefs(a_DataLoaded);

        _Stopwatch.Stop();
        Debug.Log("Time taken to DeseraializePlayerprefs = " + _Stopwatch.ElapsedMilliseconds + " ms");

        //Set the login manager to activate now that we have user info available
        persistentDataParent.Instance.sceneObjMgr.gameObject.SetActive(true);

        UpdateUIForUserDataReady();

        if (GoogleAnalytics.analytics != null)
        {
            GoogleAnalytics.analytics.TriggerGameInstalledInfo();
        }
    }

    private void UpdateUIForUserDataReady()
    {
        loadingScreen.screen.turnOffLoading();

        m_PressToPlayParent.SetActive(true);
        m_PressKeyToPlay = true;

        //Enable switch user screen if we can change the user
        if (JALVIBEX.ConsoleManagers.User.ConsoleUserManager.Instance.CanChangePrimaryUser())
        {
            m_SwitchUserParent.SetActive(true);

            //Layout fix, as the image wasn't being set to the correct size until the game object had been enabled, disabled then enabled again (as seen below)
            //Note as this occurs over two frames, the UI might be shown for a moment in the incorrect size on first launch
            m_UserDetailsParent.SetActive(false);
            m_UserDetailsParent.SetActive(true);

            m_CanSwitchUser = true;
        }
        else
        {
            m_SwitchUserParent.SetActive(false);
            m_CanSwitchUser = false;
        }
    }

    private void SignOutCurrentUser()
    {
        // The login manager is disabled so nothing reads the previous user's data during the
        // change.
        ConsoleUserManager.Instance.DoChangePrimaryUser();
        persistentDataParent.Instance.sceneObjMgr.gameObject.SetActive(false);

        ResetScreens();
        ShowPressAnyKeyScreen();
    }
}
