/*
 * Exposes the starmap Canvas through a static reference set in Start, so other scripts can show or
 * hide it.
 */
using UnityEngine;

public class starmapCanvas : MonoBehaviour
{
    public static starmapCanvas canvas;

	// Use this for initialization
	void Start ()
    {
        canvas = this;
	}
	
	public void setCanvasState ( bool state )
    {
        GetComponent<Canvas>().enabled = state;
	}
}
