/*
 * Forwards vehicles entering this trigger to the race manager, either as reaching a numbered
 * checkpoint or as crossing the lap marker.
 */
using UnityEngine;

public class raceCheckpoint : MonoBehaviour {

	public bool lapMarker = false;
	public raceManager manager;
	public int checkpoint = 1;

	void OnTriggerEnter(Collider other){

		basicVehicle bug = other.GetComponent<basicVehicle>();

		// Colliders without a basicVehicle are ignored.
		if(bug != null){

			if(!lapMarker){
				//vehicle hit a corner checkpoint
				manager.vehicleHitCheckpoint(bug, checkpoint);

			}else{
				manager.vehicleHitLapMarker(bug);
			}
		}

	}
}
