using UnityEngine;

public class flightPlanetTrigger : MonoBehaviour {
	public bool isStation, isSun;
	public starmapManager starmap;
	public starmapShip ship;
	public flightPlanetsManager flight;
	/// <summary>
	/// Stays -1 until setPlanetNum assigns this trigger's planet.
	/// </summary>
	private int pNum = -1;

	/// <summary>
	/// Only colliders tagged Player react; the sun flag picks arrival or collision.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if(other.tag == "Player"){
			if (!isSun) {
				arrivedAtPlanet ();
			} else {
				hitSun ();
			}
		}
	}

	public void setPlanetNum(int n){
		pNum = n;
	}

	private void arrivedAtPlanet(){
		// Flight stops and the planet UI is cleared before travel begins; stations skip the seed
		// lookup.
		ship.setFlyingState (false);
		flight.setArrivedPlanet (pNum, isStation);
		flight.clearAllPlanetUI ();
		if (!isStation) {
			starmapManager.manager.travelToPlanet (flight.getCurrentSeed (), true);
		} else {
			starmapManager.manager.travelToStation (true);
		}
	}

	private void hitSun(){
		ship.setFlyingState (false);
		flight.hitSun ();
		flight.clearAllPlanetUI();
	}

}
