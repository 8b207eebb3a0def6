/*
 * Shortly after the scene starts, writes this level's fixed palette into the shared colorManager
 * fields, then has the atmosphere manager reapply game and terrain colors. skyColor is stored as
 * the camera color, and the two ground2 values go to setMandelValues alongside the second ground
 * color.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class staticPlanetColor : MonoBehaviour
{
    public Color fogColor = Color.white;
    public Color skyColor = Color.white;
    public Color ambientColor = Color.white;
    public Color groundColor = Color.white;
    public Color groundColor2 = Color.white;
    public float ground2Step = 0.001f;
    public float ground2Shape = 0.45f;
    public Color wallColor = Color.white;
    public Color rockColor = Color.white;
    public Color barkColor = Color.white;
    public Color foliageColor = Color.white;
    public Color glowColor = Color.white;
    
	// Use this for initialization
	void Start ()
    {
        StartCoroutine(changeColors());
    }

    IEnumerator changeColors()
    {
        // The short wait moves the writes to a later frame, after the Start methods of objects
        // present at load have run.
        yield return new WaitForSeconds(.025f);

        colorManager.fogColor = fogColor;
        colorManager.ambientColor = ambientColor;
        colorManager.groundColor = groundColor;
        colorManager.wallColor = wallColor;
        colorManager.cameraColor = skyColor;
        colorManager.rockColor = rockColor;
        colorManager.barkColor = barkColor;
        colorManager.foliageColor = foliageColor;
        colorManager.glowColor = glowColor;
        colorManager.groundColor2 = groundColor2;

        // The three atmosphere calls come after every colorManager field has been set.
        atmosphereManager.atmosphere.setMandelValues( ground2Step, ground2Shape );
        atmosphereManager.atmosphere.resetGameColors();
        atmosphereManager.atmosphere.updateTerrainColors();
    }
}
