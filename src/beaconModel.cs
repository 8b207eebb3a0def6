/*
 * Shows or hides the Renderer on this GameObject after a delay via a coroutine while the object is
 * active, switching immediately otherwise because an inactive object cannot run coroutines.
 */
using UnityEngine;
using System.Collections;

public class beaconModel : MonoBehaviour {

    Renderer model;
    
	// Use this for initialization
	void Start () {

        model = GetComponent<Renderer>();  
	}


    public void disableModel( float delay)
    {
        if(gameObject.activeInHierarchy)
        StartCoroutine(setState(delay, false));
        else
        {
            model.enabled = false;
        }
    }

    public void enableModel( float delay)
    {
        if (gameObject.activeInHierarchy)
            StartCoroutine(setState(delay, true));
        else
        {
            this.model.enabled = true;
        }
    }

    IEnumerator setState(float delay, bool state)
    {
        yield return new WaitForSeconds(delay);

        this.model.enabled = state;
    }
}
