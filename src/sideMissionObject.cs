/*
 * Keeps this object active only while the side mission named by requiredMission is active. It
 * checks once at Start, or one second later if the manager is not ready yet.
 */
using UnityEngine;
using System.Collections;

public class sideMissionObject : MonoBehaviour {

	public string requiredMission = string.Empty;

	void Start()
	{
		if(sideMissionManager.manager)
		{
			checkForMission();
		}else{
			StartCoroutine(recheckForManager());
		}
	}

	IEnumerator recheckForManager()
	{
		// If the manager is still missing after this single retry, the object stays active.
		yield return new WaitForSeconds(1f);
		if(sideMissionManager.manager)
		{
			checkForMission();
		}
	}

	void checkForMission()
	{
		bool startingState = sideMissionManager.manager.isMissionActive(requiredMission);
		if(!startingState)
		{
			gameObject.SetActive(false);
		}
	}

}
