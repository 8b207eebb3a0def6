/*
 * Switches between the starmap inventory and the starmap canvas. Opening shows the inventory
 * object and its canvas and hides the starmap canvas, and closing does the reverse.
 */
using UnityEngine;


public class starmapInventoryActivate : MonoBehaviour
{
    public static starmapInventoryActivate inventory;
    public GameObject inv;
    public Canvas invCanvas;

	// Use this for initialization
	void Start ()
    {
        inventory = this;
        // Starts closed; the starmap canvas is toggled only if starmapCanvas has already
        // registered itself.
        closeInventory();
	}

    public void closeInventory()
    {
        inv.SetActive( false );
        invCanvas.enabled = false;

        if ( starmapCanvas.canvas != null )
        {
            starmapCanvas.canvas.setCanvasState( true );
        }
    }

    public void openInventory()
    {
        inv.SetActive( true );
        invCanvas.enabled = true;

        if ( starmapCanvas.canvas != null )
        {
            starmapCanvas.canvas.setCanvasState( false );
        }
    }
}
