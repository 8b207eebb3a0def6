/*
 * Enabling this object activates the linked catalog and resources pages.
 */
using UnityEngine;

public class forceActivateCatalog : MonoBehaviour {
	public catalogPage catalog;
	public resourcesPage resources;

	void OnEnable(){
		catalog.activateCatalog ();
		resources.EnableResources ();
	}

	void OnDisable(){

	}
}
