/*
 * When this button is selected, waits until the end of the frame; if the starmap is in controller
 * mode, it then asks the parent's starmapStar to select its star.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class starButton : MonoBehaviour, UnityEngine.EventSystems.ISelectHandler
{
    // Use this for initialization
    void Start ()
    {
	    
	}
	
	// Update is called once per frame
	void Update ()
    {
	    
	}

    public void OnSelect( UnityEngine.EventSystems.BaseEventData eventData )
    {
        StartCoroutine(delaySelect());
    }

    IEnumerator delaySelect()
    {
        // The parent must carry a starmapStar; with the mouse in use, selection does nothing here.
        yield return new WaitForEndOfFrame();

        if ( starmapController.controller.usingController )
        {
            transform.parent.GetComponent<starmapStar>().controllerSelectStar();
        }
    }
}
