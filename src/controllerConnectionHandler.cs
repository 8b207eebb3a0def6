/*
 * Uses Rewired to reassign joysticks to player 0 after a disconnect. Start waits for Rewired,
 * caches the system player and player 0, and subscribes to connect and pre-disconnect events. When
 * player 0's joystick is about to disconnect and the popup property allows it, the popup shows and
 * the looking flag turns on. While the flag is on, either a newly connected joystick, or any
 * joystick pressing a button while the system player presses "Jump", is given to player 0, which
 * hides the popup and clears the flag.
 */
using Rewired;
using UnityEngine;
using System.Collections;

public class controllerConnectionHandler : MonoBehaviour
{
    public static bool ShouldRemoveJoysticksFromPlayer
    {
        get
        {
            return false;
        }
    }

    public bool ShouldDisplayPopupOnDisconnect
    {
        get
        {
            return false;
        }
    }

    [SerializeField]
    private GameObject m_ControllerDisconnectedPopupParent;

    private bool m_IsLookingForController;

    private IEnumerator Start()
    {
        this.m_ControllerDisconnectedPopupParent.SetActive(false);
        // Yields one frame at a time until Rewired is initialised, because the player lookups
        // below need it.
        while (!ReInput.isReady)
        {
            yield return null;
        }

        this.m_SystemPlayer = ReInput.players.GetSystemPlayer();
        this.m_RewiredPlayer = ReInput.players.GetPlayer(0);

        // Subscribing only after both players are cached means the handlers, and the flag they
        // set, never see unassigned players.
        ReInput.ControllerConnectedEvent += new System.Action<ControllerStatusChangedEventArgs>(this.Rewired_ReInput_ControllerConnectedEvent);
        ReInput.ControllerPreDisconnectEvent += new System.Action<ControllerStatusChangedEventArgs>(this.Rewired_ReInput_ControllerPreDisconnectEvent);
    }

    private void Update()
    {
        // The flag can only become true in the pre-disconnect handler, so this early return also
        // keeps m_SystemPlayer from being read before Start assigns it.
        if (!this.m_IsLookingForController)
        {
            return;
        }

        if (this.m_SystemPlayer.GetButtonDown("Jump"))
        {
            System.Collections.Generic.IList<Joystick> joysticks = ReInput.players.GetSystemPlayer().controllers.Joysticks;

            for (int i = 0; i < joysticks.Count; i++)
            {
                Joystick joystick = joysticks[i];
                if (joystick.GetAnyButtonDown())
                {
                    // Because this property returns false, existing joysticks stay on player 0 and
                    // the chosen one is added alongside them.
                    if (ShouldRemoveJoysticksFromPlayer)
                        this.m_RewiredPlayer.controllers.ClearControllersOfType(ControllerType.Joystick);

                    this.m_RewiredPlayer.controllers.AddController(joystick, false);

                    this.m_ControllerDisconnectedPopupParent.SetActive(false);
                    this.m_IsLookingForController = false;
                }
            }
        }
    }

    private void Rewired_ReInput_ControllerConnectedEvent(ControllerStatusChangedEventArgs a_Event)
    {
        if (a_Event.controllerType != ControllerType.Joystick)
        {
            return;
        }

        // A joystick that connects while nothing is being sought is left to Rewired's own
        // assignment.
        if (!this.m_IsLookingForController)
        {
            return;
        }

        if (ShouldRemoveJoysticksFromPlayer)
            this.m_RewiredPlayer.controllers.ClearControllersOfType(ControllerType.Joystick);

        this.m_RewiredPlayer.controllers.AddController(a_Event.controllerType, a_Event.controllerId, false);

        this.m_ControllerDisconnectedPopupParent.SetActive(false);
        this.m_IsLookingForController = false;
    }

    private void Rewired_ReInput_ControllerPreDisconnectEvent(ControllerStatusChangedEventArgs a_Event)
    {
        if (a_Event.controllerType != ControllerType.Joystick)
        {
            return;
        }

        Rewired.Controller joystickController = this.m_RewiredPlayer.controllers.GetController(a_Event.controllerType, a_Event.controllerId);
        // The popup appears only if the disconnecting joystick belongs to player 0 and
        // ShouldDisplayPopupOnDisconnect is true; otherwise nothing changes.
        if (joystickController != null && ShouldDisplayPopupOnDisconnect)
        {
            this.m_ControllerDisconnectedPopupParent.SetActive(true);
            this.m_IsLookingForController = true;
        }
        else
        {
            return;
        }
    }

    private Player m_SystemPlayer;

    private Player m_RewiredPlayer;
}
