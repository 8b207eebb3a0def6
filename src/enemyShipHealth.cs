/*
 * Tracks an enemy's health. Each accepted hit, at most one per 0.1 s, subtracts damage. A hit the
 * enemy survives asks children to maybe stop shooting and turns on smoke below a third of the
 * starting health. Death reports side-mission progress, broadcasts died, spawns an explosion, asks
 * the spawner for a reward and destroys the ship or its parent.
 */
using UnityEngine;
using System.Collections;

public class enemyShipHealth : MonoBehaviour {

	public GameObject smokeParticle;
	public GameObject explosionParticle;

	public float health = 20;

	public bool destroyParent = false;

	private float origHealth = 0;
	private bool smoking = false;

	private bool died = false;

	private bool canHurt = true;

	public int rewardMultiplier = 1;

	// Use this for initialization
	void Start () {
		origHealth = health;
	}
	
	public void gotHit ( float amount ) {

		if ( canHurt ) {

			// Hits that arrive within 0.1 s of an accepted hit are dropped, not queued.
			canHurt = false;

			// After death this returns before resetHurt, so canHurt stays false.
			if ( died ) {
				return;
			}
			health = health - amount;
			if ( health <= 0 ) {
				doDeath ();
			}else{
				// Reaches any stopShooting on this object or its children, such as those in
				// enemyShip and gunGimbal, each of which rolls its own chance.
				BroadcastMessage ( "stopShooting", SendMessageOptions.DontRequireReceiver );
				if ( ! smoking ) {
					checkForSmoke ();
				}
			}
			StartCoroutine ( resetHurt () );
		}
	}

	public void explosionHit ( float amount ) {
		gotHit ( amount );
	}

	private IEnumerator resetHurt () {

		yield return new WaitForSeconds ( 0.1f );

		canHurt = true;
	}

	private void checkForSmoke () {
		// With a starting health of 20, smoke appears once health falls below 6.6; the smoking
		// flag keeps this from running again.
		if ( health / origHealth < 0.33f ) {
			smoking = true;
			smokeParticle.SetActive ( true );
		}
	}

	private void doDeath () {

		sideMissionProgress progress = GetComponent<sideMissionProgress> ();
		if ( progress ) {
			progress.checkProgress ();
		}

		// Set before the broadcast and destruction so that any later hit returns early.
		died = true;

		BroadcastMessage ( "died", SendMessageOptions.DontRequireReceiver );
		Instantiate ( explosionParticle, transform.position, Quaternion.Euler ( transform.eulerAngles ) );

		if ( shipSpawner.spawner ) {
			shipSpawner.spawner.doDeathReward ( rewardMultiplier );
		}

		if ( ! destroyParent ) {
			Destroy ( gameObject );
		}else{
			Destroy ( transform.parent.gameObject );
		}
	}
}
