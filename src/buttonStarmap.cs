/*
 * Opens the starmap dashboard view delay seconds (0.5 by default) after openStarmap is called.
 */
using UnityEngine;
using System.Collections;

public class buttonStarmap : MonoBehaviour {

    public float delay = 0.5f;

    public void openStarmap()
    {

        StartCoroutine(doDelay());

    }

    IEnumerator doDelay()
    {
        yield return new WaitForSeconds(delay);
        starmapManager.manager.doDashboardView();
    }
}
