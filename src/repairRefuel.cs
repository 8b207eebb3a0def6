/*
 * Prices refuelling and hull repair in chunks, refreshes the cost labels every second, and fills
 * fuel or hull when the player can pay.
 */
using UnityEngine;
using UnityEngine.UI;

public class repairRefuel : MonoBehaviour {

	public Text refuelCostText;
	public Text repairCostText;
	public AudioClip repairSound;
	public AudioClip refuelSound;
	int repairCost;
	int refuelCost;
	float recalcCounter;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		recalcCounter += Time.deltaTime;
		if( recalcCounter > 1f ) {
			recalcCounter = 0f;
			calculateCosts ( );
		}
	}

	public void doRefuel ( ) {
		// Uses the cost from the latest calculateCosts, then recalculates so the label shows the
		// new cost, which is zero after a full refill.
		if( chunksManager.chunks >= refuelCost ) {
			shipManager.fuel = shipManager.fuelMax;
			chunksManager.chunks -= refuelCost;
			if( musicManager.manager ) {
				musicManager.manager.playSingleSound( refuelSound );
			}
		}
		calculateCosts ( );
	}

	public void doHullRepair ( ) {
		if( chunksManager.chunks >= repairCost ) {
			shipManager.hullHealth = shipManager.hullMax;
			chunksManager.chunks -= repairCost;
			if( musicManager.manager ) {
				musicManager.manager.playSingleSound( repairSound );
			}
		}
		calculateCosts ( );
	}

	public void calculateCosts ( ) {
		// For example, hull 3 of 5 costs floor(2 × 50) = 100 chunks, and fuel 37 of 100 costs
		// floor(63 / 2) = 31.
		repairCost = Mathf.FloorToInt ( ( shipManager.hullMax - shipManager.hullHealth ) * 50f );
		refuelCost = Mathf.FloorToInt ( ( shipManager.fuelMax - shipManager.fuel ) / 2f );
		if( chunksManager.chunks >= refuelCost ) {
			refuelCostText.color = Color.white;
			refuelCostText.text = "Cost: " + refuelCost + " chunks";
		}
		else {
			// Each label turns magenta and drops the number when the player has fewer chunks than
			// that cost.
			refuelCostText.color = Color.magenta;
			refuelCostText.text = "Not enough chunks!";
		}
		if( chunksManager.chunks >= repairCost ) {
			repairCostText.color = Color.white;
			repairCostText.text = "Cost: " + repairCost + " chunks";
		}
		else {
			repairCostText.color = Color.magenta;
			repairCostText.text = "Not enough chunks!";
		}
	}
}
