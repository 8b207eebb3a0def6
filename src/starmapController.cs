/*
 * Polls Rewired player 0 and the mouse each frame on the starmap, tracking whether a controller or
 * the mouse is in use. Controller actions and arrow keys switch to controller mode, which hides
 * the on-screen arrow images; a mouse click or movement switches back. Cancel closes the inventory
 * or the starmap, and the tab buttons page the inventory. The look stick drives the starmap's
 * arrow states, and Jump confirms.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Rewired;
using System.Collections.Generic;

public class starmapController : MonoBehaviour
{
    public static starmapController controller;
    private Player player;
    public Button button;
    public Image[] arrows;
    /// <summary>
    /// Read by starButton to decide whether a selection should act on a star.
    /// </summary>
    internal bool usingController;

    void Start ()
    {
        controller = this;
        // Rewired may not be ready yet; Update keeps retrying to fetch the player until it is.
        if ( ReInput.isReady )
        {
            player = ReInput.players.GetPlayer( 0 );
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        if ( Input.GetMouseButtonDown( 0 ) )
        {
            setUsingController( false );
        }
        if ( Input.GetMouseButtonUp( 0 ) )
        {
            setUsingController( false );
        }

        if ( player == null && ReInput.isReady )
        {
            player = ReInput.players.GetPlayer( 0 );
        }

        // Without a player, only the mouse-button checks above have run this frame.
        if ( player == null )
        {
            return;
        }

        // Closes the inventory first; closeStarmap then checks the inventory flag and the
        // encounter, warp and planet states before cancelling the starmap.
        if ( player.GetButtonDown( "Cancel" ) || player.GetButtonDown( "UICancel" ) )
        {
            setUsingController( true );
            closeInventory();
            closeStarmap();
        }

        if ( player.GetButtonUp( "TabLeft" ) )
        {
            setUsingController( true );
            if ( inventoryManager.manager != null )
            {
                inventoryManager.manager.tabbedLeft();
            }
        }
        if ( player.GetButtonUp( "TabRight" ) )
        {
            setUsingController( true );
            if ( inventoryManager.manager != null )
            {
                inventoryManager.manager.tabbedRight();
            }
        }

        if ( starmapManager.manager.starmapActive )
        {
            // 0.25 is a dead zone on each half-axis. When the stick falls back inside it, the
            // arrow is released only in controller mode, so an idle stick does not clear arrows
            // held with the mouse.
            if ( player.GetAxis( "LookVertical" ) > 0.25f )
            {
                setUsingController( true );
                starmapManager.manager.upArrowState( true );
            }
            else if ( usingController )
            {
                starmapManager.manager.upArrowState( false );
            }
            if ( player.GetAxis( "LookVertical" ) < -0.25f )
            {
                setUsingController( true );
                starmapManager.manager.downArrowState( true );
            }
            else if ( usingController )
            {
                starmapManager.manager.downArrowState( false );
            }
            if ( player.GetAxis( "LookHorizontal" ) > 0.25f )
            {
                setUsingController( true );
                starmapManager.manager.rightArrowState( true );
            }
            else if ( usingController )
            {
                starmapManager.manager.rightArrowState( false );
            }
            if ( player.GetAxis( "LookHorizontal" ) < -0.25f )
            {
                setUsingController( true );
                starmapManager.manager.leftArrowState( true );
            }
            else if ( usingController )
            {
                starmapManager.manager.leftArrowState( false );
            }
        }

        if ( player.GetAxis("MoveHorizontal") > 0.25f || player.GetAxis( "MoveHorizontal" ) < -0.25f )
        {
            setUsingController( true );
        }

        // Keyboard arrows also count as controller input.
        if ( Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.DownArrow))
        {
            setUsingController(true);
        }

        if ( player.GetButtonDown( "Jump" ) )
        {
            setUsingController( true );

            if ( starmapManager.manager.starmapActive )
            {
                starmapManager.manager.pressedAction();
            }
        }

        // Any mouse movement while in controller mode hands control back to the mouse.
        if ( usingController )
        {
            Vector2 mouse = new Vector2( Input.GetAxis( "Mouse X" ), Input.GetAxis( "Mouse Y" ) );
            if ( mouse != Vector2.zero )
            {
                setUsingController( false );
            }
        }

	    
	}

    void closeInventory()
    {
        if ( uiManager.manager.usingInventory )
        {
            uiManager.manager.turnOffInventory(true);
            // Selects button again after 0.15 seconds, so controller navigation has a focused
            // element once the inventory closes; this is skipped if the mouse took over in the
            // meantime.
            StartCoroutine(delaySelect());
        }
    }

    void closeStarmap()
    {
        if ( !uiManager.manager.usingInventory && !hostileManager.manager.encounterActive && !encounterManager.manager.warpActive && !encounterManager.manager.planetActive )
        {
            starmapManager.manager.pressedCancel();
        }
    }

    IEnumerator delaySelect()
    {
        yield return new WaitForSeconds( .15f );

        if ( button && usingController )
        {
            button.Select();
        }
    }

    void setUsingController(bool state)
    {
        usingController = state;
        setArrowState( state );
    }

    /// <summary>
    /// Arrow images are shown for the mouse and hidden in controller mode.
    /// </summary>
    void setArrowState(bool state)
    {
        for (int i = 0; i < arrows.Length; i++)
        {
            arrows[i].enabled = !state;
        }
    }
}
